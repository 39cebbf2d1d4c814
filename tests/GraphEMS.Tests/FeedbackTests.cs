using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace GraphEMS.Tests
{
	public class FeedbackTests
	{
		//receives one mail as an SMTP server at the port that App.config names
		private static Task<string> ReceiveMail(TcpListener listener)
		{
			return Task.Run(() => {
				using (TcpClient client = listener.AcceptTcpClient())
				{
					StreamReader reader = new StreamReader(client.GetStream());
					// SMTP lines end in CRLF. AutoFlush sends each reply at once, because the
					// client waits for it before going on.
					StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
					StringBuilder mail = new StringBuilder();
					writer.WriteLine("220 localhost");
					// Any command not handled below gets a plain 250, which covers MAIL FROM and
					// RCPT TO.
					for (string line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
					{
						//it asks for a login, and notes the account that the client gives
						if (line.StartsWith("EHLO")) writer.WriteLine("250-AUTH LOGIN");
						if (line.StartsWith("AUTH LOGIN"))
						{
							// AUTH LOGIN takes the account and then the password, each as a base64
							// line after a 334 reply.
							writer.WriteLine("334 VXNlcm5hbWU6");
							string user = reader.ReadLine();
							writer.WriteLine("334 UGFzc3dvcmQ6");
							mail.AppendLine("Login: " + Decode(user) + " " + Decode(reader.ReadLine()));
							writer.WriteLine("235 ok");
							// 235 has already answered, so the 250 at the bottom is skipped.
							continue;
						}
						if (line.StartsWith("DATA"))
						{
							writer.WriteLine("354 go on");
							// Collects the message up to the line holding only a dot. The 250
							// below then accepts it.
							for (line = reader.ReadLine(); line != "."; line = reader.ReadLine()) mail.AppendLine(line);
						}
						writer.WriteLine("250 ok");
					}
					writer.WriteLine("221 bye");
					return mail.ToString();
				}
			});
		}
		
		private static string Decode(string base64)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
		}
		
		private static string Sent(Window window, Action send)
		{
			// The port must match the one App.config gives the mail client. Only one listener can
			// hold it at a time.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 2525);
			listener.Start();
			try
			{
				// Accepting starts before the send, so a quick client simply waits in the
				// listener's queue.
				Task<string> mail = ReceiveMail(listener);
				send();
				// The success message is checked first. The mail then has up to 10 seconds to
				// arrive in full.
				Assert.Equal(new[] { "Email sent successfully" }, window.Messages);
				Assert.True(mail.Wait(10000));
				return mail.Result;
			}
			finally
			{
				// Frees the port for the next test even when an assertion fails.
				listener.Stop();
			}
		}
		
		private static void Fill(object form, params string[] texts)
		{
			// The boxes are named textBox1 to textBox4, in the order name, e-mail, subject,
			// message.
			for (int i = 0; i < texts.Length; i++) ((TextBox)Window.Field(form, "textBox" + (i + 1))).Text = texts[i];
		}
		
		//the subject line and the decoded body
		private static string[] Read(string mail)
		{
			// The headers end at the first blank line, and everything after it is decoded as one
			// base64 body.
			string[] parts = mail.Replace("\r", "").Split(new[] { "\n\n" }, 2, StringSplitOptions.None);
			string subject = parts[0].Split('\n').Single(line => line.StartsWith("Subject: "));
			return new[] { subject, Decode(parts[1]) };
		}
		
		[Fact]
		public void FeedbackBoxMailsWhatWasTyped()
		{
			using (Window window = new Window("{}"))
			{
				Fill(window.Form, "Ann", "ann@x.example", "Grid", "Rows are great");
				string mail = Sent(window, window.Get<Button>("button1").PerformClick);
				// The login is the account App.config gives, not the address typed into the form.
				Assert.StartsWith("Login: feedback.sender@mail.example tests' password" + Environment.NewLine, mail);
				// The body joins name, address and message with <br>, with no space after "Name:".
				Assert.Equal(new[] { "Subject: Grid", "Name:Ann<br>FromAddress: ann@x.example<br>Rows are great" }, Read(mail));
			}
		}
		
		[Fact]
		public void EmptyFieldIsRefusedAndNothingIsSent()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 2525);
			listener.Start();
			try
			{
				using (Window window = new Window("{}"))
				{
					// An empty subject alone is enough for the send to be refused.
					Fill(window.Form, "Ann", "ann@x.example", "", "Rows are great");
					window.Get<Button>("button1").PerformClick();
					Assert.Equal(new[] { "Please enter all of the feedback infomation!" }, window.Messages);
					// Stays false only if the client never connected.
					Assert.False(listener.Pending());
				}
			}
			finally
			{
				listener.Stop();
			}
		}
		
		[Fact]
		public void FeedbackWindowFromTheMenuMailsTheSameWay()
		{
			using (Window window = new Window("{}"))
			{
				window.Get<ToolStripMenuItem>("feedbackToolStripMenuItem").PerformClick();
				// PerformClick has returned with the window open, so it is not modal and can be
				// found through OpenForms.
				Form feedback = Application.OpenForms.OfType<Feedback>().Single();
				Assert.Equal("Feedback", feedback.Text);
				Fill(feedback, "Bo", "bo@x.example", "Export", "CSV works");
				string mail = Sent(window, ((Button)Window.Field(feedback, "button1")).PerformClick);
				Assert.Equal(new[] { "Subject: Export", "Name:Bo<br>FromAddress: bo@x.example<br>CSV works" }, Read(mail));
				feedback.Close();
			}
		}
	}
}
