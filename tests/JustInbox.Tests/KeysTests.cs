/*
 * These tests drive the key dialogs of a running main window and check what lands in GlobalData. A
 * Dialogs hook runs a script for each form as it opens, and a button that opens another form
 * returns only after that form's script has finished, so one toolbar or menu call plays the whole
 * exchange. Each test makes a fresh options folder before Program.Start and ends with
 * Program.Stop. Where a test checks that values are kept, Stop, Restart and a second Start come
 * between the dialogs and the asserts, so the values must come back from the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace JustInbox.Tests
{
	public class KeysTests
	{
		// An error closes the dialog and is noted in Seen, so that a broken job fails rather than hangs.
		static Dialogs Answer(Action<Form> answer)
		{
			// The variable is declared before the lambda so that the lambda can capture it and
			// reach Seen; the lambda runs only when a form opens, after the constructor has
			// returned and the variable has been assigned.
			Dialogs dialogs = null;
			dialogs = new Dialogs((f, text) =>
			{
				try { answer(f); }
				catch (Exception e) { dialogs.Seen.Add(e.Message); Dialogs.Press(f, DialogResult.Cancel); }
			});
			return dialogs;
		}

		[Fact]
		public void FriendsAndJunkSetThroughSetKeysAreReadBackByANewStart()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			// The forms that take an entry use these strings in the order they open: the empty
			// string goes to the first Add Friend, the address to the second, and the last string
			// to the Add opened from Foes.
			Queue<string> entries = new Queue<string>(new[] { "", "alice@", "WIN A PRIZE" });
			using (Dialogs dialogs = Answer(f =>
			{
				// In Friends, button1 is clicked twice, which gives the two Add Friend captions in
				// Seen, and button4 closes it.
				if (f is KeyManage) { Program.Click(f, "bFriends"); Program.Click(f, "bFoes"); Program.Click(f, "bClose"); }
				else if (f is Friends) { Program.Click(f, "button1"); Program.Click(f, "button1"); Program.Click(f, "button4"); }
				else if (f is Foes) { Program.Click(f, "bAdd"); Program.Click(f, "bOK"); }
				else { ((AddFriend)f).AddAddress.Text = entries.Dequeue(); f.AcceptButton.PerformClick(); }
			}))
			{
				// The whole script runs inside this call, so Seen is complete when it returns.
				Program.Toolbar(form, "KeySearch");
				// The empty Add adds nothing and says nothing.
				Assert.Equal(new[] { "JustInbox - Set Keys: ", "JustInbox - Specified Senders (Friends): ", "JustInbox - Add Friend: ",
					"JustInbox - Add Friend: ", "JustInbox - Enter Junk Mail Identifiers: ", "JustInbox - Add Junk Mail Identifier: " }, dialogs.Seen);
			}
			// The second Start reads the options folder again, so the asserts below check what Set
			// Keys saved.
			Program.Stop(form);
			Program.Restart();
			form = Program.Start();
			// Only one friend is counted because the empty Add left nothing behind.
			Assert.Equal(1, GlobalData.gFriendsInUse);
			Assert.Equal("alice@", GlobalData.gFriends[0]);
			Assert.Equal(1, GlobalData.gFoesInUse);
			Assert.Equal("WIN A PRIZE", GlobalData.gFoes[0]);
			// A junk identifier added through Foes is stored with its selection flag set.
			Assert.True(GlobalData.gFoesSelectFlag[0]);
			Program.Stop(form);
		}

		[Fact]
		public void SetSoundOkKeepsTheFileAndCancelLeavesIt()
		{
			string wav = Path.Combine(Program.NewOptionsFolder(), "ding.wav");
			MainForm form = Program.Start();
			// The file exists before SetSound opens for the second time, and the Test run on it
			// there must not add a Test Sound message.
			File.WriteAllText(wav, "RIFF");
			List<string> shown = new List<string>();
			int boxes = 0;
			using (Dialogs dialogs = Answer(f =>
			{
				// Friends opens SetSound twice. The first pass records the dummy path, tests it,
				// types the wav path and presses OK. The second pass records the wav path, tests
				// it, types other.wav and presses Cancel.
				if (f is KeyManage) { Program.Click(f, "bFriends"); Program.Click(f, "bClose"); }
				else if (f is Friends) { Program.Click(f, "bSetSound"); Program.Click(f, "bSetSound"); Program.Click(f, "button4"); }
				else if (f is SetSound)
				{
					TextBox path = Program.Field<TextBox>(f, "tSoundPath");
					shown.Add(path.Text);
					Program.Click(f, "bTest");
					path.Text = shown.Count == 1 ? wav : "other.wav";
					// Check boxes are counted on each SetSound form, and the assert below expects
					// none.
					boxes += f.Controls.OfType<CheckBox>().Count();
					Program.Click(f, shown.Count == 1 ? "bOK" : "bCancel");
				}
				else Dialogs.Press(f, DialogResult.OK);
			}))
			{
				// menuItem11 reaches the same KeyManage dialog as the KeySearch toolbar button.
				Program.Menu(form, "menuItem11");
				// Only the missing sound fails its Test.
				Assert.Equal(new[] { "JustInbox - Test Sound: Cannot play No Sound Path" }, dialogs.Seen.Where(s => s.Contains("Test Sound")));
			}
			// The second open shows the path that OK saved. The path typed before Cancel never
			// reaches gFriendSoundPath.
			Assert.Equal(new[] { GlobalData.gDummySoundPath, wav }, shown);
			Assert.Equal(wav, GlobalData.gFriendSoundPath);
			// The main window's box alone turns the sound on and off.
			Assert.Equal(0, boxes);
			Assert.False(GlobalData.gFriendsSound);
			Program.Stop(form);
		}

		[Fact]
		public void JunkIdentifiersKeepTheirSelectionWhenAnAddIsNotSaved()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			int opened = 0;
			List<string> reopened = null;
			Queue<string> entries = new Queue<string>(new[] { "ZEBRA", "APPLE" });
			using (Answer(f =>
			{
				// KeyManage opens Foes three times. Because of the && short circuit, opened goes
				// up only for Foes forms, so it reads 1, 2 and 3 on the three opens.
				if (f is KeyManage) { Program.Click(f, "bFoes"); Program.Click(f, "bFoes"); Program.Click(f, "bFoes"); Program.Click(f, "bClose"); }
				else if (f is Foes && ++opened == 1) { Program.Click(f, "bAdd"); Program.Click(f, "bOK"); }
				else if (f is Foes && opened == 2) { Program.Click(f, "bAdd"); Dialogs.Press(f, DialogResult.Cancel); }
				else if (f is Foes)
				{
					// The third open reads which identifiers are checked.
					reopened = Program.Field<CheckedListBox>(f, "JunkList").CheckedItems.Cast<string>().ToList();
					Dialogs.Press(f, DialogResult.Cancel);
				}
				else { ((AddFoes)f).tAddFoe.Text = entries.Dequeue(); f.AcceptButton.PerformClick(); }
			}))
			{
				Program.Toolbar(form, "KeySearch");
			}
			// ZEBRA was saved selected. APPLE, added after it but closed without OK, sorts before
			// it, so the list is loaded again from identifiers stored out of order.
			Assert.Equal(new[] { "ZEBRA" }, reopened);
			Program.Stop(form);
		}

		[Fact]
		public void ViewHitsShowsTheHitsOfEachJunkIdentifier()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			// Two identifiers are set directly with their hit counts, with no check run.
			GlobalData.gFoes[0] = "CASINO";
			GlobalData.gFoes[1] = "PRIZE";
			GlobalData.gFoesInUse = 2;
			GlobalData.gFoeHits[0] = 1;
			GlobalData.gFoeHits[1] = 3; // as a check leaves them
			List<string> rows = new List<string>();
			using (Answer(f =>
			{
				if (f is KeyManage) { Program.Click(f, "bFoes"); Program.Click(f, "bClose"); }
				else if (f is Foes) { Program.Click(f, "bHits"); Dialogs.Press(f, DialogResult.Cancel); }
				else if (f is ViewHits)
				{
					foreach (ListViewItem item in Program.Field<ListView>(f, "HitsList").Items)
					{
						// Each row joins the text of every subitem with a space: the identifier,
						// its hits and its share.
						rows.Add(string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
					}
					Program.Click(f, "bClose");
				}
			}))
			{
				Program.Toolbar(form, "KeySearch");
			}
			// The shares come from a total of 1 + 3 = 4 hits: 1/4 is 25% and 3/4 is 75%.
			Assert.Equal(new[] { "CASINO 1 25%", "PRIZE 3 75%" }, rows);
			Program.Stop(form);
		}

		[Fact]
		public void ActionsDefinedInTheEditorAreReadBackByANewStart()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			using (Answer(f =>
			{
				if (f is KeyManage) { Program.Click(f, "bActions"); Program.Click(f, "bClose"); }
				else if (f is ActionsForm)
				{
					// The first bAdd starts an action. The second bAdd starts the next one, and
					// after it the fields hold the second action. Fields left alone keep their
					// defaults, which the asserts read back as active true and type 0.
					Program.Click(f, "bAdd");
					Program.Field<TextBox>(f, "tName").Text = "Tell me";
					Program.Field<TextBox>(f, "tKey").Text = "URGENT";
					Program.Field<ComboBox>(f, "cbType").SelectedIndex = 2;
					Program.Field<TextBox>(f, "tNotify").Text = "me@example.com";
					Program.Click(f, "bAdd");
					Program.Field<TextBox>(f, "tName").Text = "Build";
					Program.Field<TextBox>(f, "tKey").Text = "BUILD";
					Program.Field<CheckBox>(f, "cBActive").Checked = false;
					Program.Field<TextBox>(f, "tRun").Text = "/bin/true";
					// Only OK saves both actions. The asserts after the restart read them back in
					// the order they were added.
					Program.Click(f, "bOK");
				}
			}))
			{
				Program.Menu(form, "menuItem11");
			}
			Program.Stop(form);
			Program.Restart();
			form = Program.Start();
			Assert.Equal(2, GlobalData.gActionsInUse);
			Assert.Equal(new[] { "Tell me", "Build" }, GlobalData.gActionName.Take(2));
			Assert.Equal(new[] { "URGENT", "BUILD" }, GlobalData.gActionKey.Take(2));
			Assert.Equal(new[] { true, false }, GlobalData.gActionActive.Take(2));
			Assert.Equal(new[] { 2, 0 }, GlobalData.gActionType.Take(2));
			Assert.Equal("me@example.com", GlobalData.gNotifyMail[0]);
			Assert.Equal("/bin/true", GlobalData.gActionRun[1]);
			Program.Stop(form);
		}

		[Fact]
		public void AddBeyondMaxActionsIsRefused()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			int listed = 0;
			using (Dialogs dialogs = Answer(f =>
			{
				if (f is KeyManage) { Program.Click(f, "bActions"); Program.Click(f, "bClose"); }
				else if (f is ActionsForm)
				{
					// The loop runs gMaxActions + 1 times, so the last Add goes past the limit and
					// must raise Storage Full.
					for (int i = 0; i <= GlobalData.gMaxActions; i++)
					{
						Program.Click(f, "bAdd");
					}
					listed = Program.Field<ListBox>(f, "ActionList").Items.Count;
					// Cancel drops every added action, so gActionsInUse stays 0 while the list
					// showed gMaxActions items.
					Dialogs.Press(f, DialogResult.Cancel);
				}
				else Dialogs.Press(f, DialogResult.OK);
			}))
			{
				Program.Toolbar(form, "KeySearch");
				Assert.Equal(new[] { "JustInbox - Storage Full: All storage for Actions is in use.\r\n\r\nTry deleting an outdated item to make room." },
					dialogs.Seen.Where(s => s.StartsWith("JustInbox - Storage Full")));
			}
			Assert.Equal(GlobalData.gMaxActions, listed);
			Assert.Equal(0, GlobalData.gActionsInUse);
			Program.Stop(form);
		}
	}
}
