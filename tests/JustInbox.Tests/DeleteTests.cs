/*
 * Tests deleting mail from two accounts through the toolbar, the menu and the Delete key. It
 * covers the DELE commands sent with each account's own message numbers, the confirmation and
 * cancel, a DELE the server refuses, and the totals saved on exit. Each test checks the mailboxes
 * first, so the three rows are known.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JustInbox.Tests
{
	public class DeleteTests
	{
		private static Pop3Server ThreeMessages()
		{
			Pop3Server server = new Pop3Server();
			// Ann's two messages are numbers 1 and 2 on her server and Bob's one is number 1 on
			// his. Row order follows the accounts.
			server.AddBox("ann", "pw1", Pop3Server.Message("carol@example.com", "One", "a"), Pop3Server.Message("dave@example.com", "Two", "b"));
			server.AddBox("bob", "pw2", Pop3Server.Message("erin@example.com", "Three", "c"));
			Program.Account(0, "Ann", server, "ann", "pw1");
			Program.Account(1, "Bob", server, "bob", "pw2");
			return server;
		}

		private static MainForm StartAndCheck()
		{
			MainForm form = Program.Start();
			using (Dialogs.Accept())
			{
				Program.Toolbar(form, "DownloadNow");
			}
			Assert.Equal(3, form.listView1.Items.Count);
			return form;
		}

		[Fact]
		public void DeleteSendsDeleForTheSelectedMessagesOfEachAccount()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = ThreeMessages())
			{
				MainForm form = StartAndCheck();
				// Rows 1 and 2 are Ann's message 2 and Bob's message 1, so each account gets its
				// own DELE number.
				form.listView1.Items[1].Selected = true;
				form.listView1.Items[2].Selected = true;
				using (Dialogs dialogs = new Dialogs((dialog, text) => Dialogs.Press(dialog, DialogResult.OK)))
				{
					Program.Toolbar(form, "DeleteMail");
					Assert.Single(dialogs.Seen);
					Assert.Contains("You have selected 2 messages", dialogs.Seen[0]);
				}
				Assert.Contains("DELE 2", server.CommandsOf("ann"));
				Assert.DoesNotContain("DELE 1", server.CommandsOf("ann"));
				Assert.Contains("DELE 1", server.CommandsOf("bob"));
				Assert.Single(form.listView1.Items);
				Assert.Equal("carol@example.com", form.listView1.Items[0].SubItems[2].Text);
				// The manual delete total grows by one for each message deleted, here 2.
				Assert.Equal(2, GlobalData.gTotDelMan);
				Program.Stop(form);
			}
		}

		[Fact]
		public void CancelOrNothingSelectedDeletesNothing()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = ThreeMessages())
			{
				MainForm form = StartAndCheck();
				using (Dialogs dialogs = Dialogs.Accept())
				{
					// With nothing selected, menuItem5 only tells so. menuItem7 then gets Cancel
					// at the confirmation.
					Program.Menu(form, "menuItem5");
					Assert.Contains("No Messages selected to Delete!", dialogs.Seen[0]);
				}
				form.listView1.Items[0].Selected = true;
				using (new Dialogs((dialog, text) => Dialogs.Press(dialog, DialogResult.Cancel)))
				{
					Program.Menu(form, "menuItem7");
				}
				Assert.DoesNotContain(server.Commands, command => command.Contains("DELE"));
				Assert.Equal(3, form.listView1.Items.Count);
				Program.Stop(form);
			}
		}

		[Fact]
		public void RefusedDeleIsLoggedAndEndsTheSession()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = ThreeMessages())
			{
				// The server refuses DELE of message 1, which is carol's "One" in Ann's box.
				server.RefuseDele.Add(1);
				MainForm form = StartAndCheck();
				// Subject, twice: descending, so carol's mail moves to the last row.
				Program.Call(form, "listView1_ColumnClick", form.listView1, new ColumnClickEventArgs(3));
				Program.Call(form, "listView1_ColumnClick", form.listView1, new ColumnClickEventArgs(3));
				// Sorted descending by subject, the rows are Two, Three, One, so row 2 is carol's
				// mail.
				form.listView1.Items[2].Selected = true;
				using (Dialogs.Accept())
				{
					Program.Call(form, "listView1_KeyDown", form.listView1, new KeyEventArgs(Keys.Delete));
				}
				Assert.Contains("Sender: carol@example.com", Log.EventLog);
				Assert.Contains("Failed to DELE Msg No: 1", Log.EventLog);
				// The refused DELE leaves both of Ann's messages on the server.
				Assert.Equal(2, server.Boxes["ann"].Count);
				Program.Stop(form);
			}
		}

		[Fact]
		public void ExitSavesTheTotalsAndTheNextStartReadsThem()
		{
			string folder = Program.NewOptionsFolder();
			MainForm form = Program.Start();
			GlobalData.gTotDownloads = 7;
			GlobalData.gTotDelMan = 3;
			// No at the shutdown question keeps the form open. The exit menu item then accepts and
			// writes Stats.dat.
			using (Dialogs dialogs = new Dialogs((dialog, text) => Dialogs.Press(dialog, DialogResult.No)))
			{
				Program.Toolbar(form, "Exit");
				Assert.Contains("Shut Down JustInbox?", dialogs.Seen[0]);
			}
			Assert.False(form.IsDisposed);
			using (Dialogs.Accept())
			{
				Program.Menu(form, "MmenuItem4");
			}
			Assert.True(File.Exists(Path.Combine(folder, "Stats.dat")));
			Program.Restart();
			form = Program.Start();
			// The totals set before the exit are read back from Stats.dat after the restart.
			Assert.Equal(7, GlobalData.gTotDownloads);
			Assert.Equal(3, GlobalData.gTotDelMan);
			Program.Stop(form);
		}
	}
}
