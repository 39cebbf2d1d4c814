/*
 * These xUnit tests build a Window from a JSON-like string of servers, databases and mailboxes.
 * They then drive its controls through the helpers Get, Raise, Select, Choose and Run rather than
 * through real input. Each test checks what the window shows or opens: the About form, link
 * addresses written to a log file, combo tooltips, and grid row shading and numbering.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class WindowTests
	{
		[Fact]
		public void AboutMenuOpensTheAboutWindow()
		{
			using (Window window = new Window("{}"))
			{
				window.Get<ToolStripMenuItem>("aboutToolStripMenuItem").PerformClick();
				About about = Application.OpenForms.OfType<About>().Single();
				Assert.Equal("About", about.Text);
				Assert.Contains("GraphEMS", about.Controls[0].Text);
				Assert.Contains("Version 1.0.0.0", about.Controls[0].Text);
				about.Close();
			}
		}
		
		[Fact]
		public void WebsiteLinksOpenTheBrowserOnTheirAddress()
		{
			string log = Path.GetTempFileName();
			// The log path is set before the window exists, and the test expects each opened
			// address as one line in this file.
			Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
			using (Window window = new Window("{}"))
			{
				Control welcome = window.Get<SplitContainer>("splitContainer1").Panel2.Controls[0];
				foreach (LinkLabel link in welcome.Controls.OfType<LinkLabel>())
				{
					Window.Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
				}
				// Opening happens asynchronously, so this polls up to 100 times at 100 ms, about
				// 10 seconds, until two lines exist; the assertion sorts them because arrival
				// order is not fixed.
				for (int wait = 0; wait < 100 && File.ReadAllLines(log).Length < 2; wait++) Thread.Sleep(100);
				Assert.Equal(new[] { "http://projects.example/projects/graphems", "http://www.toolhub.example/graphems" }, File.ReadAllLines(log).OrderBy(line => line));
			}
		}
		
		[Fact]
		public void CombosShowTheirFullTextAndTheGridNumbersAndShadesRows()
		{
			using (Window window = new Window("{'Servers':[{'Name':'EX1','Databases':[{'Name':'DB1','Mailboxes':[{'Name':'Ann','RecipientLimits':'5'},{'Name':'Bo','RecipientLimits':'6'},{'Name':'Cy','RecipientLimits':'7'}]}]}]}"))
			{
				window.Select("getmailbox");
				window.Choose("comboBoxfun", "Display Custom RecipientLimits");
				foreach (string[] tip in new[] { new[] { "comboBoxfun", "toolTip1" }, new[] { "comboBoxdb", "toolTip2" }, new[] { "comboBoxserver", "toolTip3" } })
				{
					ComboBox box = window.Get<ComboBox>(tip[0]);
					// A mouse move at (1,1) is expected to set each combo's tooltip to its current
					// text.
					Window.Raise(box, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
					Assert.Equal(box.Text, window.Get<ToolTip>(tip[1]).GetToolTip(box));
				}
				window.Run();
				DataGridView grid = window.Get<DataGridView>("dataGridView1");
				// Three mailboxes give three rows; rows 0 and 2 are expected LightGreen and row 1
				// unset.
				Assert.Equal(new[] { Color.LightGreen, Color.Empty, Color.LightGreen }, grid.Rows.Cast<DataGridViewRow>().Select(row => row.DefaultCellStyle.BackColor));
				using (Bitmap bitmap = new Bitmap(grid.RowHeadersWidth, 23))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
					// Row index 1 is painted onto a bitmap as wide as the row headers and 23
					// pixels high.
					Window.Raise(grid, "OnRowPostPaint", new DataGridViewRowPostPaintEventArgs(grid, graphics, bounds, bounds, 1, DataGridViewElementStates.Visible, null, grid.RowHeadersDefaultCellStyle, false, false));
					// Any non-transparent pixel on the middle line, y=11, shows that a row number
					// was drawn.
					Assert.Contains(Enumerable.Range(0, bitmap.Width), x => bitmap.GetPixel(x, 11).A != 0);
				}
			}
		}
	}
}
