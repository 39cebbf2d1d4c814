using System;
using Xunit;

namespace GraphEMS.Tests
{
	public class StatisticsTests
	{
		[Fact]
		public void ServerThenDatabaseListsTheMailboxesLargestFirst()
		{
			// Di has no statistics and is left out. Ed is on EX2, so choosing EX1 drops him.
			using (Window window = new Window("{'Servers':[{'Name':'EX1','Databases':[{'Name':'DB1','Mailboxes':[" +
				"{'Name':'Ann','Statistics':{'ItemCount':7,'TotalItemSize':'2MB'}}," +
				"{'Name':'Bo','DisplayName':'Bo Li','Statistics':{'ItemCount':90,'TotalItemSize':'1GB','StorageLimitStatus':'IssueWarning','LastLogonTime':'2026-12-01T08:30:00'}}]}," +
				"{'Name':'DB2','Mailboxes':[{'Name':'Cy','Statistics':{'ItemCount':1,'TotalItemSize':'500KB'}},{'Name':'Di'}]}]}," +
				"{'Name':'EX2','Databases':[{'Name':'DB3','Mailboxes':[{'Name':'Ed','Statistics':{'TotalItemSize':'9GB'}}]}]}]}"))
			{
				window.Select("getms");
				Assert.Equal(new[] { "EX1", "EX2" }, window.Items("comboBoxserver"));
				// There is no "All" server entry, and no databases are listed until a server is
				// chosen.
				Assert.Empty(window.Items("comboBoxdb"));
				window.Choose("comboBoxserver", "EX1");
				Assert.Equal(new[] { "All Mailbox Database", "DB1", "DB2" }, window.Items("comboBoxdb"));
				window.Run();
				// Rows are sorted by TotalItemSize, largest first. DisplayName is shown when it is
				// set.
				Assert.Equal(new[] { "Bo Li", "Ann", "Cy" }, window.Column(0));
				// Sizes are in KB: 1GB is 1048576 and 2MB is 2048.
				Assert.Equal(new[] { "90", "1048576", "IssueWarning" }, new[] { window.Table.Rows[0][1], window.Table.Rows[0][2], window.Table.Rows[0][3] });
				// The time's format follows the culture, so only the year is checked.
				Assert.Contains("2026", window.Table.Rows[0][4].ToString());
				// Values missing from the statistics show as the text "null".
				Assert.Equal(new object[] { "Ann", "7", "2048", "null", "null" }, window.Table.Rows[1].ItemArray);
				window.Choose("comboBoxdb", "DB2");
				window.Run();
				Assert.Equal(new[] { "Cy" }, window.Column(0));
			}
		}
	}
}
