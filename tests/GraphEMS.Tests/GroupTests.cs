using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class GroupTests
	{
		/// <summary>
		/// G1 is hidden, has a size limit and a sender list, and holds Ann and the group G2. G2
		/// turns off sender authentication and is managed by Bo.
		/// </summary>
		private const string Organization = "{'Servers':[{'Name':'EX1','Databases':[{'Name':'DB1','Mailboxes':[{'Name':'Ann','Department':'Sales','PrimarySmtpAddress':'ann@x.example'},{'Name':'Bo'}]}]}]," +
			"'DistributionGroups':[{'Name':'G1','HiddenFromAddressListsEnabled':true,'MaxReceiveSize':'2MB','AcceptMessagesOnlyFrom':['Ann','Bo'],'Members':['Ann','G2']}," +
			"{'Name':'G2','RequireSenderAuthenticationEnabled':false,'AcceptMessagesOnlyFromDLMembers':['G1'],'ManagedBy':['Bo'],'Members':['Bo']}]}";
		
		/// <summary>
		/// Each function should match exactly one group. Sizes print as 2MB becomes "2 MB (2097152
		/// bytes)", that is 2 × 1024 × 1024. Multi-valued fields are joined with "; ".
		/// </summary>
		[Theory]
		[InlineData("Display Hidden Group", "G1,G1,")]
		[InlineData("Display Custom MaxReceiveSize", "G1,G1,,2 MB (2097152 bytes)")]
		[InlineData("Display Set AcceptMessagesOnlyFrom", "G1,G1,,Ann; Bo")]
		[InlineData("Display Set AcceptMessagesOnlyFromDLMembers", "G2,G2,,G1")]
		[InlineData("Display not Require Sender Authentication", "G2,G2,")]
		[InlineData("Display ManagedBy", "G2,G2,,Bo")]
		public void EachFunctionListsTheMatchingGroups(string function, string rows)
		{
			using (Window window = new Window(Organization))
			{
				window.Select("getdg");
				window.Choose("comboBoxfun", function);
				window.Run();
				Assert.Equal(rows, MailboxTests.Rows(window.Table));
			}
		}
		
		[Fact]
		public void MemberFunctionAsksForTheGroupAndListsItsMembers()
		{
			using (Window window = new Window(Organization))
			{
				window.Select("getdg");
				window.Choose("comboBoxfun", "Display DistributionGroup Member");
				Control.ControlCollection top = window.Get<SplitContainer>("splitContainer2").Panel1.Controls;
				// The group name box exists only while the member function is chosen, in the top
				// panel of splitContainer2.
				top.Find("groupName", false)[0].Text = "G1";
				window.Run();
				Assert.Equal("Name,PrimarySmtpAddress,Department,RecipientType", string.Join(",", window.Table.Columns.Cast<System.Data.DataColumn>().Select(column => column.ColumnName)));
				// A member group has no address or department, and its RecipientType sets it apart
				// from the mailbox.
				Assert.Equal("Ann,ann@x.example,Sales,UserMailbox;G2,,,MailUniversalDistributionGroup", MailboxTests.Rows(window.Table));
				window.Choose("comboBoxfun", "Display ManagedBy");
				// Choosing another function removes both the box and its label.
				Assert.Empty(top.Find("groupName", false));
				Assert.Empty(top.Find("labelGroup", false));
			}
		}
	}
}
