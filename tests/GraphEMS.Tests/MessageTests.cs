using System;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class MessageTests
	{
		[Fact]
		public void ReportWithNoRowsSaysSo()
		{
			using (Window window = new Window("{'Servers':[{'Name':'EX1','Databases':[{'Name':'DB1','Mailboxes':[{'Name':'Ann'}]}]}]}"))
			{
				window.Select("getmailbox");
				window.Choose("comboBoxfun", "Display Hidden Maibox");
				window.Run();
				// A run that finds nothing says so instead of showing an empty grid.
				Assert.Equal("There is No Result meet the shell!", window.Shown.Text);
			}
		}
		
		[Fact]
		public void RunWithNoFunctionChosenShowsTheErrorInRed()
		{
			using (Window window = new Window("{'Servers':[{'Name':'EX1'}]}"))
			{
				window.Select("getdg");
				// No function is chosen, so the run fails. The error is shown in red, after a
				// leading line break.
				window.Run();
				Assert.StartsWith("\r\nError in script : ", window.Shown.Text);
				Assert.Equal(System.Drawing.Color.Red, window.Shown.ForeColor);
			}
		}
	}
}
