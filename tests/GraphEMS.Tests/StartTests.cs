using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class StartTests
	{
		private static string Welcome(Window window)
		{
			SplitContainer split = window.Get<SplitContainer>("splitContainer1");
			// The welcome page is the first control of the right panel and holds exactly one text
			// box.
			return split.Panel2.Controls[0].Controls.OfType<TextBox>().Single().Text;
		}
		
		[Fact]
		public void WelcomePageNamesTheExchangeToolsFound()
		{
			using (Window window = new Window("{}"))
			{
				// Line breaks are compared in the platform's form.
				Assert.EndsWith("Your Exchange Management Tools version is:\r\n\r\nExchange Server 2010 Management Tools".Replace("\r\n", Environment.NewLine), Welcome(window));
			}
		}
		
		[Fact]
		public void WelcomePageSaysWhenNoToolsAreInstalled()
		{
			// A null organization stands for no management tools being installed.
			using (Window window = new Window(null))
			{
				Assert.EndsWith("You haven't installed Exchange Management Tools, please install it first!", Welcome(window));
			}
		}
	}
}
