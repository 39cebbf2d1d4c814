using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class ExportTests
	{
		/// <summary>
		/// Ann grants send-on-behalf to two mailboxes and Bo to one, so the report has two rows,
		/// Ann then Bo. Cy grants none and is left out.
		/// </summary>
		private const string Organization = "{'Servers':[{'Name':'EX1','Databases':[{'Name':'DB1','Mailboxes':[" +
			"{'Name':'Ann','PrimarySmtpAddress':'ann@x.example','GrantSendOnBehalfTo':['Bo','Cy']},{'Name':'Bo','GrantSendOnBehalfTo':['Ann']},{'Name':'Cy'}]}]}],'DistributionGroups':[{'Name':'G1','HiddenFromAddressListsEnabled':true}]}";
		
		/// <summary>
		/// Builds a two-row report and picks a save path that does not exist yet. A test can then
		/// tell whether an export wrote the file.
		/// </summary>
		private static Window Report()
		{
			Window window = new Window(Organization);
			window.Select("getmailbox");
			window.Choose("comboBoxfun", "Display Custom SendOnBehalfTo");
			window.Run();
			window.SaveAs = Path.GetTempFileName();
			// Only the name is wanted, so the file is deleted and File.Exists can show whether an
			// export created it.
			File.Delete(window.SaveAs);
			return window;
		}
		
		[Fact]
		public void CsvHasTheHeaderAndEachRowAndKeepsACommaInItsColumn()
		{
			using (Window window = Report())
			{
				// A comma inside a value is written as a full-width comma, as the expected line
				// shows. The row then keeps four columns.
				window.Table.Rows[1][3] = "Ann, Di";
				window.Select("exporttocsv");
				// Send-on-behalf lists are joined with "; ", and Bo's missing address becomes an
				// empty field.
				Assert.Equal(new[] { "Name,SamAccountName,PrimarySmtpAddress,GrantSendOnBehalfTo", "Ann,Ann,ann@x.example,Bo; Cy", "Bo,Bo,,Ann， Di" }, File.ReadAllLines(window.SaveAs));
			}
		}
		
		[Fact]
		public void XmlHasEachRow()
		{
			using (Window window = Report())
			{
				window.Select("exporttoxml");
				System.Data.DataSet read = new System.Data.DataSet();
				read.ReadXml(window.SaveAs);
				// The XML reads back as a DataSet table named PSResult, and its rows must match
				// the grid's.
				Assert.Equal(MailboxTests.Rows(window.Table), MailboxTests.Rows(read.Tables["PSResult"]));
			}
		}
		
		[Fact]
		public void CancelWritesNothing()
		{
			using (Window window = Report())
			{
				string file = window.SaveAs;
				// A null SaveAs stands for cancelling the save dialog. Neither export may then
				// write a file or show a message.
				window.SaveAs = null;
				window.Select("exporttocsv");
				window.Select("exporttoxml");
				// Lets anything still queued run before the checks.
				Application.DoEvents();
				Assert.False(File.Exists(file));
				Assert.Empty(window.Messages);
			}
		}
		
		[Fact]
		public void EmptyGridAndCustomShellAreRefused()
		{
			using (Window window = new Window(Organization))
			{
				window.SaveAs = Path.GetTempFileName();
				File.Delete(window.SaveAs);
				// Choosing the command without Run leaves the grid empty.
				window.Select("getmailbox");
				window.Select("exporttocsv");
				window.Select("exporttoxml");
				window.Select("customshell");
				window.Select("exporttocsv");
				window.Select("exporttoxml");
				Assert.Equal(new[] { "No data for exporting!", "No data for exporting!", "Can't export result for custom shell!", "Can't export result for custom shell!" }, window.Messages);
				Assert.False(File.Exists(window.SaveAs));
			}
		}
		
		[Fact]
		public void RunThatFindsNothingOrFailsLeavesNoRowsToExport()
		{
			using (Window window = Report())
			{
				// No mailbox here is hidden, so this run finds nothing and must clear the earlier
				// report.
				window.Choose("comboBoxfun", "Display Hidden Maibox");
				window.Run();
				window.Select("exporttocsv");
				window.Select("exporttoxml");
				window.Select("getdg");
				window.Choose("comboBoxfun", "Display Hidden Group");
				window.Run();
				// No group name is entered, so this run fails. The failure must still clear the G1
				// row found by the run before it.
				window.Choose("comboBoxfun", "Display DistributionGroup Member");
				window.Run();
				window.Select("exporttocsv");
				window.Select("exporttoxml");
				Assert.Equal(new[] { "No data for exporting!", "No data for exporting!", "No data for exporting!", "No data for exporting!" }, window.Messages);
				Assert.False(File.Exists(window.SaveAs));
			}
		}
		
		[Fact]
		public void CtrlCCopiesTheSelectedCellsWithTheirHeaders()
		{
			using (Window window = Report())
			{
				DataGridView grid = window.Get<DataGridView>("dataGridView1");
				grid.ClearSelection();
				grid.Rows[1].Cells[0].Selected = true;
				grid.Rows[1].Cells[3].Selected = true;
				Window.Raise(grid, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));
				// The copy has a header row and a leading tab for the row-header column.
				// Unselected cells in the copied row come out empty.
				Assert.Equal(new[] { "\tName\tSamAccountName\tPrimarySmtpAddress\tGrantSendOnBehalfTo", "\tBo\t\t\tAnn" }, Clipboard.GetText().Replace("\r", "").Split('\n'));
			}
		}
	}
}
