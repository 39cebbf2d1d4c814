using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class ShellTests
	{
		private const string Organization = "{'Servers':[{'Name':'EX1'},{'Name':'EX2'}]}";
		
		private static TextBox Box(Window window, string name)
		{
			SplitContainer split = window.Get<SplitContainer>("splitContainer2");
			// The box may sit in either panel, so both are searched and exactly one match is
			// required.
			return (TextBox)split.Panel1.Controls.Find(name, false).Concat(split.Panel2.Controls.Find(name, false)).Single();
		}
		
		[Fact]
		public void ScriptRunsWithTheExchangeCommandsFromTheWelcomePage()
		{
			using (Window window = new Window(Organization))
			{
				window.Select("customshell");
				// The custom shell puts splitContainer2 into the right panel of splitContainer1.
				Assert.Same(window.Get<SplitContainer>("splitContainer2"), window.Get<SplitContainer>("splitContainer1").Panel2.Controls[0]);
				// A plain script must be able to call Get-MailboxServer.
				Box(window, "customInput").Text = "$servers = Get-MailboxServer\r\n'servers: ' + ($servers.Name -join ' and ')";
				window.Run();
				Assert.Equal("servers: EX1 and EX2", Box(window, "customOutput").Text.Trim());
				Assert.Equal(Color.Black, Box(window, "customOutput").ForeColor);
			}
		}
		
		[Fact]
		public void ScriptThatDoesNotParseShowsTheErrorInRed()
		{
			using (Window window = new Window(Organization))
			{
				window.Select("customshell");
				Box(window, "customInput").Text = "Get-MailboxServer | foreach {";
				window.Run();
				Assert.StartsWith("\r\nError in script : ", Box(window, "customOutput").Text);
				// The parser's own message is passed through unchanged.
				Assert.Contains("Missing closing '}'", Box(window, "customOutput").Text);
				Assert.Equal(Color.Red, Box(window, "customOutput").ForeColor);
			}
		}
	}
}
