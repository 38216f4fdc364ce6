/*
 * Tests the Account Setup, Account Status and Options dialogs through the running main form. Each
 * test starts in a fresh options folder and answers the dialog in a Dialogs callback while the
 * toolbar or menu action runs. The persistence tests then Stop, Restart and Start again, so the
 * values they assert come only from what the first run saved. The refusal tests use Refuse to
 * check that bad input keeps the dialog open and leaves the globals unchanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace JustInbox.Tests
{
	public class AccountsTests
	{
		private static void Type(Form dialog, string box, string text)
		{
			Program.Field<TextBox>(dialog, box).Text = text;
		}

		/// <summary>
		/// The account combo box index picks the slot that Save writes to, so FillAccount(dialog,
		/// 3, ...) fills the fourth account. Server, password and port are typed as text, as a user
		/// would.
		/// </summary>
		private static void FillAccount(Form dialog, int index, string title, string port, string user)
		{
			Program.Field<ComboBox>(dialog, "cbAccount").SelectedIndex = index;
			Type(dialog, "tTitle", title);
			Type(dialog, "tServer", "127.0.0.1");
			Type(dialog, "tPort", port);
			Type(dialog, "tUser", user);
			Type(dialog, "tPassword", "pw");
			Program.Click(dialog, "bSave");
		}

		[Fact]
		public void AccountsSetUpAreThereAtTheNextStartAndChecked()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw", Pop3Server.Message("a@example.com", "For Ann", "hello"));
				server.AddBox("bob", "pw", Pop3Server.Message("b@example.com", "For Bob", "hello"));
				MainForm form = Program.Start();
				using (new Dialogs((dialog, text) =>
				{
					FillAccount(dialog, 0, "Ann", server.Port.ToString(), "ann");
					// Slots 0 and 3 are used and 1 and 2 are left empty, so the test also covers
					// accounts that are not adjacent.
					FillAccount(dialog, 3, "Bob", server.Port.ToString(), "bob");
					Program.Click(dialog, "bClose");
				}))
				{
					Program.Toolbar(form, "AccountSetup");
				}
				Program.Stop(form);
				Program.Restart();
				form = Program.Start();
				Assert.Equal("Bob", GlobalData.gTitle[3]);
				Assert.Equal("bob", GlobalData.gAccount[3]);
				Assert.Equal(server.Port, GlobalData.gPort[3]);
				// Saving an account in Setup leaves it both in use and active, so the next check
				// contacts it.
				Assert.True(GlobalData.gInUse[0] && GlobalData.gActive[0] && GlobalData.gInUse[3] && GlobalData.gActive[3]);
				using (Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
				}
				// One row for each account's single message, which shows that both slot 0 and slot
				// 3 were checked.
				Assert.Equal(2, form.listView1.Items.Count);
				Program.Stop(form);
			}
		}

		[Fact]
		public void AnAccountMadeInactiveInStatusIsNotChecked()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw1", Pop3Server.Message("a@example.com", "For Ann", "hello"));
				server.AddBox("bob", "pw2", Pop3Server.Message("b@example.com", "For Bob", "hello"));
				Program.Account(0, "Ann", server, "ann", "pw1");
				Program.Account(1, "Bob", server, "bob", "pw2");
				MainForm form = Program.Start();
				using (new Dialogs((dialog, text) =>
				{
					// Unchecking row 1 in the status list makes Bob's account inactive once OK is
					// clicked.
					Program.Field<ListView>(dialog, "lvAccounts").Items[1].Checked = false;
					Program.Click(dialog, "bOK");
				}))
				{
					Program.Toolbar(form, "AccountStatus");
				}
				using (Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
				}
				// No command at all reached bob's mailbox, so the inactive account was skipped
				// before connecting, not after logging in.
				Assert.Empty(server.CommandsOf("bob"));
				Assert.NotEmpty(server.CommandsOf("ann"));
				Assert.Single(form.listView1.Items);
				// Column 6 of a row holds the title of the account the message came from.
				Assert.Equal("Ann", form.listView1.Items[0].SubItems[6].Text);
				Assert.False(setup.GetActive(1));
				Program.Stop(form);
			}
		}

		[Fact]
		public void OptionsSetAreReadBackByTheNextStart()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			using (new Dialogs((dialog, text) =>
			{
				// Minutes are typed here, and after the restart gTimerWait holds 2 × 60000 =
				// 120000.
				Type(dialog, "tTimer", "2");
				Type(dialog, "tLines", "5");
				Program.Field<CheckBox>(dialog, "ckJunk").Checked = false;
				Program.Field<CheckBox>(dialog, "ckStartSystem").Checked = true;
				Type(dialog, "tSMTPServer", "127.0.0.1");
				Type(dialog, "tSMTPPort", "2525");
				Program.Field<CheckBox>(dialog, "ckReqAuth").Checked = true;
				Program.Click(dialog, "bOK");
			}))
			{
				Program.Menu(form, "MmenuItem7");
			}
			Program.Stop(form);
			Program.Restart();
			form = Program.Start();
			Assert.Equal(120000, GlobalData.gTimerWait);
			Assert.Equal(5, GlobalData.gMsgLines);
			Assert.False(GlobalData.gJunkTest);
			// Start with system is checked to be stored twice: as gTrayStartup in the options and
			// as an entry that setup.CheckExistsStartupViaRegistry finds.
			Assert.True(GlobalData.gTrayStartup && setup.CheckExistsStartupViaRegistry());
			Assert.Equal("127.0.0.1", GlobalData.gSMTPServer);
			Assert.Equal(2525, GlobalData.gSMTPPort);
			Assert.True(GlobalData.gSMTPReqAuth);
			Program.Stop(form);
		}

		/// <summary>
		/// Types text into box of the dialog that job opens and clicks button outside the timer's
		/// tick, so that the refusal's message box is answered too; then closes the dialog.
		/// </summary>
		private static List<string> Refuse(MainForm form, string job, string box, string text, string button, out bool stayedOpen)
		{
			bool open = false;
			using (Dialogs dialogs = new Dialogs((dialog, caption) =>
			{
				// The refusal message box is pressed OK and returns at once, so only the dialog
				// itself gets typed into.
				if (dialog.GetType().Name == "MessageBoxForm")
				{
					Dialogs.Press(dialog, DialogResult.OK);
					return;
				}
				Type(dialog, box, text);
				// The click is queued with BeginInvoke so that it runs after the Tick that found
				// the dialog. The message box it opens is then found by a later Tick and answered
				// above.
				dialog.BeginInvoke((MethodInvoker)delegate
				{
					Program.Click(dialog, button);
					// After the click the dialog counts as refused only if it is still visible and
					// has no DialogResult. Setting Cancel then closes it, so the toolbar call can
					// return.
					open = dialog.Visible && dialog.DialogResult == DialogResult.None;
					dialog.DialogResult = DialogResult.Cancel;
				});
			}))
			{
				Program.Toolbar(form, job);
				stayedOpen = open;
				return dialogs.Seen;
			}
		}

		[Fact]
		public void ATimerThatIsNotANumberIsRefused()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			bool open;
			Assert.Contains("JustInbox - Options: The timer must be a number of minutes from 1 to 35000.", Refuse(form, "RunOptions", "tTimer", "abc", "bOK", out open));
			Assert.True(open);
			// 300000 is the initial value, so the rejected "abc" changed nothing.
			Assert.Equal(300000, GlobalData.gTimerWait);
			Program.Stop(form);
		}

		[Fact]
		public void AnAccountWithoutAServerIsRefused()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			bool open;
			Assert.Contains("JustInbox - Account Setup: Enter the POP3 server and the user name of the account.", Refuse(form, "AccountSetup", "tUser", "ann", "bSave", out open));
			Assert.True(open);
			// Both the global and the stored in-use flag for slot 0 stay false after the refused
			// save.
			Assert.False(GlobalData.gInUse[0] || setup.GetInUse(0));
			Program.Stop(form);
		}
	}
}
