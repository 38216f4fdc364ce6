/*
 * Tests the main check through a local POP3 server: the columns of each listed message, the
 * preview and header view, TLS login, a refused password, no accounts at all, column sorting and
 * the event log saved across a restart. Each test starts the form in a fresh options folder and
 * answers any dialogs through Dialogs.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JustInbox.Tests
{
	public class CheckTests
	{
		private static string Cell(ListViewItem row, int column)
		{
			return row.SubItems[column].Text;
		}

		[Fact]
		public void CheckListsTheMailOfEveryAccountAndPreviewsIt()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				// Both bodies are padded so the size column can be checked: about 3000 and 10240
				// bytes, headers included, show as 3 and 10 kilobytes.
				server.AddBox("ann", "pw1", Pop3Server.Message("carol@example.com", "Lunch", "line one\r\nline two\r\n" + new string('x', 3000)),
					Pop3Server.Message("dave@example.com", "Report", new string('y', 10240)));
				server.AddBox("bob", "pw2", Pop3Server.Message("erin@example.com", "Hello", "hi"));
				Program.Account(0, "Ann", server, "ann", "pw1");
				Program.Account(2, "Bob", server, "bob", "pw2");
				MainForm form = Program.Start();
				using (Dialogs dialogs = Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
					Assert.Empty(dialogs.Seen);
				}
				ListView list = form.listView1;
				Assert.Equal(3, list.Items.Count);
				// Column 1 is the message number within its account, 2 the sender, 3 the subject,
				// 4 the size and 6 the account title. Columns 8 and 9 both hold the account's
				// slot, 0 for Ann.
				Assert.Equal(new[] { "1", "carol@example.com", "Lunch", "3", "Ann", "0", "0" },
					new[] { Cell(list.Items[0], 1), Cell(list.Items[0], 2), Cell(list.Items[0], 3), Cell(list.Items[0], 4), Cell(list.Items[0], 6), Cell(list.Items[0], 8), Cell(list.Items[0], 9) });
				Assert.Equal(new[] { "2", "dave@example.com", "10" }, new[] { Cell(list.Items[1], 1), Cell(list.Items[1], 2), Cell(list.Items[1], 4) });
				// Bob's message is number 1 in his own mailbox, and his slot is 2, so columns 8
				// and 9 read "2".
				Assert.Equal(new[] { "1", "erin@example.com", "Bob", "2", "2" }, new[] { Cell(list.Items[2], 1), Cell(list.Items[2], 2), Cell(list.Items[2], 6), Cell(list.Items[2], 8), Cell(list.Items[2], 9) });
				// The status text holds the total count of three messages.
				Assert.Contains("3", form.LVTime.Text);

				// A double click previews the first lines; Header shows the header, then the text again.
				list.Items[0].Selected = true;
				string preview = null, header = null, again = null;
				using (new Dialogs((dialog, text) =>
				{
					LVMsg view = (LVMsg)dialog;
					preview = view.textLV.Text;
					Program.Click(view, "bHeader");
					header = view.textLV.Text;
					Program.Click(view, "bHeader");
					again = view.textLV.Text;
					Program.Click(view, "bClose");
				}))
				{
					// The handler is called straight away, because a double click cannot be
					// simulated on the list.
					Program.Call(form, "listView1_DoubleClick", list, System.EventArgs.Empty);
				}
				Assert.Contains("line two", preview);
				Assert.Contains("Subject: Lunch", header);
				Assert.DoesNotContain("line two", header);
				// Pressing Header twice brings back the same text the preview first showed.
				Assert.Equal(preview, again);
				Program.Stop(form);
			}
		}

		[Fact]
		public void ThePasswordGoesOverTlsWhereTheServerOffersIt()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.OfferTls();
				server.AddBox("ann", "pw1", Pop3Server.Message("carol@example.com", "Lunch", "hi"), Pop3Server.Message("dave@example.com", "Spam", "buy"));
				Program.Account(0, "Ann", server, "ann", "pw1");
				setup.PutServer(0, "localhost");
				MainForm form = Program.Start();
				using (Dialogs dialogs = Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
					Assert.Empty(dialogs.Seen);
					Assert.Equal(2, form.listView1.Items.Count);
					// The deletion session logs in again, over TLS too.
					form.listView1.Items[1].Selected = true;
					Program.Toolbar(form, "DeleteMail");
				}
				// Only the unselected "Lunch" message is left in the mailbox after the delete.
				Assert.Contains("Subject: Lunch", Assert.Single(server.Boxes["ann"]));
				Program.Stop(form);
			}
		}

		[Fact]
		public void WrongPasswordTellsOfNoConnectionAndIsLogged()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "right", Pop3Server.Message("carol@example.com", "Lunch", "hi"));
				Program.Account(0, "Ann", server, "ann", "wrong");
				MainForm form = Program.Start();
				using (Dialogs dialogs = Dialogs.Accept())
				{
					Program.Menu(form, "MmenuItem2");
					Assert.Single(dialogs.Seen);
					// A wrong password gives exactly one message box, and the log names the stage
					// that failed.
					Assert.Contains("No Connection to Mailbox.", dialogs.Seen[0]);
				}
				Assert.Empty(form.listView1.Items);
				Assert.Contains("Login Failed (Password stage)", Log.EventLog);
				Program.Stop(form);
			}
		}

		[Fact]
		public void CheckWithoutAccountsSaysSo()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			using (Dialogs dialogs = Dialogs.Accept())
			{
				Program.Toolbar(form, "DownloadNow");
				Assert.Contains("Accounts have not yet been set up.", dialogs.Seen[0]);
			}
			Program.Stop(form);
		}

		[Fact]
		public void SizeSortsAsNumbersAndTheSecondClickReverses()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			ListView list = form.listView1;
			list.Items.Clear();
			foreach (string size in new[] { "9", "10", "100", "2" })
			{
				// Each row has ten cells, so column 4 holds the size, as in a real check.
				ListViewItem row = new ListViewItem(new[] { "", "1", "a", "b", size, "", "", "", "0", "0" });
				list.Items.Add(row);
			}
			// Sizes sort as numbers: as text, "10", "100", "2", "9" would come out in that order,
			// but numerically they give 2 9 10 100. The second click on the same column reverses
			// the order.
			Program.Call(form, "listView1_ColumnClick", list, new ColumnClickEventArgs(4));
			Assert.Equal("2 9 10 100", string.Join(" ", Sizes(list)));
			Program.Call(form, "listView1_ColumnClick", list, new ColumnClickEventArgs(4));
			Assert.Equal("100 10 9 2", string.Join(" ", Sizes(list)));
			// A click on a column that is not sorted changes nothing, for the next check's rows too.
			Program.Call(form, "listView1_ColumnClick", list, new ColumnClickEventArgs(7));
			// Sorting again keeps the last valid order, so the click on column 7 left the sorter
			// unchanged.
			list.Sort();
			Assert.Equal("100 10 9 2", string.Join(" ", Sizes(list)));
			// From sorts as text, without regard to case.
			list.Items[0].SubItems[2].Text = "Zed";
			list.Items[1].SubItems[2].Text = "bob";
			list.Items[2].SubItems[2].Text = "Anne";
			// A new column sorts ascending. An ordinal comparison would put "Anne" and "Zed"
			// before "a" and "bob".
			Program.Call(form, "listView1_ColumnClick", list, new ColumnClickEventArgs(2));
			Assert.Equal("a Anne bob Zed", Column(list, 2));
			Program.Stop(form);
		}

		private static string[] Sizes(ListView list)
		{
			return Column(list, 4).Split(' ');
		}

		private static string Column(ListView list, int column)
		{
			string[] texts = new string[list.Items.Count];
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i] = list.Items[i].SubItems[column].Text;
			}
			return string.Join(" ", texts);
		}

		[Fact]
		public void TheLogIsSavedAndReadAgainByTheNextStart()
		{
			string folder = Program.NewOptionsFolder();
			MainForm form = Program.Start();
			new Log().UpdateLog("first entry", "Testing");
			Program.Stop(form);
			// Stopping the form writes the log to EventLog.dat in the options folder, and Restart
			// empties the log in memory.
			Assert.True(File.Exists(Path.Combine(folder, "EventLog.dat")));
			Program.Restart();
			Assert.Equal("", Log.EventLog);
			form = Program.Start();
			string shown = null;
			using (new Dialogs((dialog, text) =>
			{
				shown = Program.Field<TextBox>(dialog, "textLog").Text;
				Program.Click(dialog, "bClose");
			}))
			{
				Program.Toolbar(form, "ViewLog");
			}
			Assert.Contains("first entry", shown);
			Assert.Contains("Testing", shown);

			// With trimming on, the oldest part goes once the log passes gLogSize.
			GlobalData.gLogSize = 200;
			// The log becomes 200 characters long, so the 300 z's push out everything older,
			// including "first entry".
			new Log().UpdateLog(new string('z', 300), "Big");
			Assert.Equal(200, Log.EventLog.Length);
			Assert.DoesNotContain("first entry", Log.EventLog);
			Program.Stop(form);
		}
	}
}
