/*
 * Tests how a check marks the rows: friends by colour and icon, junk by colour and icon, and
 * selection of junk whose identifier has its select flag set. It also covers the hit counts, the
 * gFriendTest switch and auto delete from the server. Keys is called after Start, so its entries
 * in GlobalData are the ones the check uses.
 */
using System.Windows.Forms;
using Xunit;

namespace JustInbox.Tests
{
	/// <summary>
	/// The marks a check puts on the rows: friends, junk (with auto delete) and their counts.
	/// </summary>
	public class AnalysisTests
	{
		private static Pop3Server FriendJunkAndOther()
		{
			Pop3Server server = new Pop3Server();
			// Alice's mail holds the junk words too, and both her address and the words differ in
			// case from the keys. This tests case-insensitive matching and that a friend outranks
			// junk.
			server.AddBox("ann", "pw", Pop3Server.Message("Alice@example.com", "win a prize today", "a"),
				Pop3Server.Message("spam@example.com", "You WIN A PRIZE", "b"),
				Pop3Server.Message("carol@example.com", "Lunch", "c"));
			Program.Account(0, "Ann", server, "ann", "pw");
			return server;
		}

		private static void Keys()
		{
			GlobalData.gFriends[0] = "alice@";
			GlobalData.gFriendsInUse = 1;
			GlobalData.gFoes[0] = "WIN A PRIZE";
			GlobalData.gFoesSelectFlag[0] = true;
			GlobalData.gFoesInUse = 1;
		}

		[Fact]
		public void CheckMarksFriendsAndSelectsJunk()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = FriendJunkAndOther())
			{
				MainForm form = Program.Start();
				Keys();
				using (Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
				}
				ListView list = form.listView1;
				// The friend's mail holds the junk words too, but is not taken as junk.
				Assert.Equal(GlobalData.gFriendsTextColor, list.Items[0].ForeColor);
				Assert.Equal(GlobalData.gFriendsIcon, list.Items[0].ImageIndex);
				Assert.False(list.Items[0].Selected);
				Assert.True(GlobalData.gFriendFound);
				Assert.Equal(GlobalData.gFoesTextColor, list.Items[1].ForeColor);
				Assert.Equal(GlobalData.gFoesIcon, list.Items[1].ImageIndex);
				Assert.True(list.Items[1].Selected);
				Assert.Equal(1, GlobalData.gFoeHits[0]);
				Assert.Equal(-1, list.Items[2].ImageIndex);
				Assert.False(list.Items[2].Selected);

				// An unchecked identifier marks the row but leaves it unselected; the test flags turn it off.
				GlobalData.gFoesSelectFlag[0] = false;
				GlobalData.gFriendTest = false;
				using (Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
				}
				Assert.Equal(GlobalData.gFoesIcon, list.Items[0].ImageIndex);
				Assert.Empty(list.SelectedItems);
				// Hits are not reset between checks: 1 from the first check, plus 2 now that
				// Alice's mail also counts as junk, gives 3.
				Assert.Equal(3, GlobalData.gFoeHits[0]);
				Program.Stop(form);
			}
		}

		[Fact]
		public void AutoDeleteRemovesTheSelectedJunkFromTheServer()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = FriendJunkAndOther())
			{
				MainForm form = Program.Start();
				Keys();
				// checkBox1 switches auto delete on for the check that follows.
				Program.Field<CheckBox>(form, "checkBox1").Checked = true;
				using (Dialogs dialogs = Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
					Assert.Empty(dialogs.Seen);
				}
				// Message 2 is the spam mail. The server box drops from 3 to 2 and so does the
				// list, with no confirmation dialog.
				Assert.Contains("DELE 2", server.CommandsOf("ann"));
				Assert.Equal(2, server.Boxes["ann"].Count);
				Assert.Equal(2, form.listView1.Items.Count);
				Assert.Equal(1, GlobalData.gTotDelAuto);
				Program.Stop(form);
			}
		}
	}
}
