using System;
using System.Data;
using System.Linq;
using Xunit;

namespace GraphEMS.Tests
{
	public class MailboxTests
	{
		/// <summary>
		/// The mailboxes span two servers and three databases. "Di-Ann" and "Fox, Ed" carry a dash
		/// and a comma. Ann's permissions include an inherited entry and a denied one.
		/// </summary>
		private const string Organization = "{'Servers':[{'Name':'EX1','Databases':[" +
			"{'Name':'DB1','Mailboxes':[{'Name':'Ann','PrimarySmtpAddress':'ann-lee@x.example','HiddenFromAddressListsEnabled':true,'MaxSendSize':'5MB','Permissions':[{'User':'bo'},{'User':'cy','IsInherited':true},{'User':'di','Deny':true}]}," +
			"{'Name':'Bo','UseDatabaseQuotaDefaults':false,'IssueWarningQuota':'1GB','ProhibitSendQuota':'2GB','ProhibitSendReceiveQuota':'3GB','GrantSendOnBehalfTo':['Ann','Cy']}]}," +
			"{'Name':'DB2','Mailboxes':[{'Name':'Cy','HiddenFromAddressListsEnabled':true,'ForwardingAddress':'Ann','RecipientLimits':'50'}]}]}," +
			"{'Name':'EX2','Databases':[{'Name':'DB3','Mailboxes':[{'Name':'Di-Ann','HiddenFromAddressListsEnabled':true},{'Name':'Fox, Ed','HiddenFromAddressListsEnabled':true}]}]}]}";
		
		/// <summary>
		/// Rows are joined by ";" and cells by ",". Commas inside values are not escaped, so
		/// expected strings hold the raw text.
		/// </summary>
		public static string Rows(DataTable table)
		{
			return string.Join(";", table.Rows.Cast<DataRow>().Select(row => string.Join(",", row.ItemArray)));
		}
		
		/// <summary>
		/// Quotas show in MB: 1GB is 1024, 2GB is 2048, 3GB is 3072, and only Bo, off the database
		/// defaults, is listed. An unset MaxReceiveSize shows as "unlimited". Full access lists
		/// only bo, leaving out the inherited cy and the denied di.
		/// </summary>
		[Theory]
		[InlineData("Display Hidden Maibox", "Name,SamAccountName,PrimarySmtpAddress", "Ann,Ann,ann-lee@x.example;Cy,Cy,;Di-Ann,Di-Ann,;Fox, Ed,Fox, Ed,")]
		[InlineData("Display Custom Mailbox Size", "Name,SamAccountName,PrimarySmtpAddress,IssueWarningQuota(MB),ProhibitSendQuota(MB),ProhibitSendReceiveQuota(MB)", "Bo,Bo,,1024,2048,3072")]
		[InlineData("Display Custom Message Size", "Name,SamAccountName,PrimarySmtpAddress,MaxSendSize,MaxReceiveSize", "Ann,Ann,ann-lee@x.example,5 MB (5242880 bytes),unlimited")]
		[InlineData("Display Custom SendOnBehalfTo", "Name,SamAccountName,PrimarySmtpAddress,GrantSendOnBehalfTo", "Bo,Bo,,Ann; Cy")]
		[InlineData("Display Custom Forwarding Address", "Name,SamAccountName,PrimarySmtpAddress,ForwardingAddress", "Cy,Cy,,Ann")]
		[InlineData("Display Custom RecipientLimits", "Name,SamAccountName,PrimarySmtpAddress,RecipientLimits", "Cy,Cy,,50")]
		[InlineData("Display Custom Full Mailbox Access Permission", "Name,User,AccessRights", "Ann,bo,FullAccess")]
		public void EachFunctionListsTheMatchingMailboxes(string function, string columns, string rows)
		{
			using (Window window = new Window(Organization))
			{
				window.Select("getmailbox");
				// Each combo starts with its "All" entry, followed by the names in the order they
				// appear.
				Assert.Equal(new[] { "All Mailbox Server", "EX1", "EX2" }, window.Items("comboBoxserver"));
				Assert.Equal(new[] { "All Mailbox Database", "DB1", "DB2", "DB3" }, window.Items("comboBoxdb"));
				window.Choose("comboBoxfun", function);
				window.Run();
				Assert.Equal(columns, string.Join(",", window.Table.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
				Assert.Equal(rows, Rows(window.Table));
			}
		}
		
		[Fact]
		public void ScopeFollowsTheServerAndTheDatabaseWins()
		{
			using (Window window = new Window(Organization))
			{
				window.Select("getmailbox");
				window.Choose("comboBoxfun", "Display Hidden Maibox");
				window.Choose("comboBoxserver", "EX2");
				// Choosing a server narrows the database list to that server's databases.
				Assert.Equal(new[] { "All Mailbox Database", "DB3" }, window.Items("comboBoxdb"));
				window.Run();
				Assert.Equal(new[] { "Di-Ann", "Fox, Ed" }, window.Column(0));
				window.Choose("comboBoxserver", "EX1");
				Assert.Equal(new[] { "All Mailbox Database", "DB1", "DB2" }, window.Items("comboBoxdb"));
				window.Run();
				Assert.Equal(new[] { "Ann", "Cy" }, window.Column(0));
				// A chosen database narrows the run beyond the server.
				window.Choose("comboBoxdb", "DB2");
				window.Run();
				Assert.Equal(new[] { "Cy" }, window.Column(0));
			}
		}
	}
}
