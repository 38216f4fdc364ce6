/*
 * Tests that actions run when a check finds their key: type 0 runs a program, 1 forwards the mail
 * over SMTP and 2 sends a notice. Each test puts the actions straight into GlobalData after Start.
 * Each then checks the mailbox through the toolbar, with dialogs accepted, and reads the results
 * from the list rows, a shell script's output file, a local SMTP server and the event log.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace JustInbox.Tests
{
	/// <summary>
	/// Actions: a check that finds an action's key runs a program, forwards the mail or sends a
	/// notice, once for each message.
	/// </summary>
	public class ActionTests
	{
		/// <summary>
		/// Each call sets gActionsInUse to index + 1, so actions must be added in rising index
		/// order; a later call with a lower index would hide the higher ones. Every action gets the
		/// key "invoice".
		/// </summary>
		private static void Action(int index, string name, int type, string run, string mail, string notice)
		{
			GlobalData.gActionName[index] = name;
			GlobalData.gActionKey[index] = "invoice";
			GlobalData.gActionActive[index] = true;
			GlobalData.gActionType[index] = type;
			GlobalData.gActionRun[index] = run;
			GlobalData.gActionMail[index] = mail;
			GlobalData.gNotifyMail[index] = notice;
			GlobalData.gActionsInUse = index + 1;
		}

		private static MainForm StartWithInvoice(Pop3Server server)
		{
			// Only the first message holds the key: its subject has "INVOICE" in capitals, so the
			// key is matched without regard to case. The second message has no key and checks that
			// others are left alone.
			server.AddBox("ann", "pw", Pop3Server.Message("shop@example.com", "Your INVOICE 42", "Please pay."),
				Pop3Server.Message("carol@example.com", "Lunch", "c"));
			Program.Account(0, "Ann", server, "ann", "pw");
			return Program.Start();
		}

		private static void Check(MainForm form)
		{
			using (Dialogs.Accept())
			{
				Program.Toolbar(form, "DownloadNow");
			}
		}

		[Fact]
		public void ActionsRunOnceForEachMessageThatHoldsTheKey()
		{
			string folder = Directory.CreateDirectory(Program.NewOptionsFolder()).FullName;
			string script = Path.Combine(folder, "action.sh");
			string output = Path.Combine(folder, "ran.txt");
			File.WriteAllText(script, "#!/bin/sh\necho ran >> '" + output + "'\n");
			// The script must be executable to run, so chmod is called and awaited before the
			// check starts.
			Process.Start("chmod", "+x " + script).WaitForExit();
			using (Pop3Server server = new Pop3Server())
			using (SmtpServer smtp = new SmtpServer())
			{
				setup.SetSMTPServer("127.0.0.1");
				setup.SetSMTPPort(smtp.Port);
				MainForm form = StartWithInvoice(server);
				GlobalData.gSMTPSender = "justinbox@example.com";
				Action(0, "Pay", 0, script, "", "");
				Action(1, "Forward", 1, "", "boss@example.com", "");
				Action(2, "Tell me", 2, "", "", "me@example.com");
				Check(form);

				Assert.Equal(GlobalData.gActionTextColor, form.listView1.Items[0].ForeColor);
				Assert.Equal(GlobalData.gActionIcon, form.listView1.Items[0].ImageIndex);
				// -1 means no icon, so the message without the key got no action mark.
				Assert.Equal(-1, form.listView1.Items[1].ImageIndex);
				// The program runs apart from the check, so the test waits up to 50 × 100 ms = 5
				// seconds for its output file.
				for (int i = 0; i < 50 && !File.Exists(output); i++)
				{
					Thread.Sleep(100);
				}
				Assert.Equal(2, smtp.Mails.Count);
				// The SMTP server records each mail as recipient, "|", then the data. The forward
				// comes first, then the notice.
				Assert.StartsWith("boss@example.com|", smtp.Mails[0]);
				Assert.Contains("Subject: Your INVOICE 42", smtp.Mails[0]);
				Assert.Contains("Please pay.", smtp.Mails[0]);
				Assert.StartsWith("me@example.com|", smtp.Mails[1]);
				Assert.Contains("Subject: JustInbox Action: Tell me", smtp.Mails[1]);
				Assert.Contains("From: shop@example.com", smtp.Mails[1]);
				Assert.Contains("Notice sent to me@example.com", Log.EventLog);

				// The same mailbox checked again runs none of them again.
				Check(form);
				// Gives any program started again by the second check time to write before the
				// file is read. A single "ran" line shows it ran only once.
				Thread.Sleep(500);
				Assert.Equal(new[] { "ran" }, File.ReadAllLines(output));
				Assert.Equal(2, smtp.Mails.Count);
				Program.Stop(form);
			}
		}

		[Fact]
		public void AMissingProgramOrAnInactiveActionDoesNotRun()
		{
			string folder = Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				MainForm form = StartWithInvoice(server);
				// missing.sh is never created, so the run fails and is logged; off.sh is inactive
				// and must not even appear in the log.
				Action(0, "Pay", 0, Path.Combine(folder, "missing.sh"), "", "");
				Action(1, "Off", 0, Path.Combine(folder, "off.sh"), "", "");
				GlobalData.gActionActive[1] = false;
				Check(form);
				Assert.Contains("missing.sh - File not Found", Log.EventLog);
				Assert.DoesNotContain("off.sh", Log.EventLog);
				Program.Stop(form);
			}
		}
	}
}
