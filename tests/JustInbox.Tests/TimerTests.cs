/*
 * Tests timer mode from the tray against a Pop3Server whose box is set as account 0, counting
 * checks by the USER commands logged for that box. gTimerWait is shortened after Start so that
 * timer ticks come within the test's waits. Wait pumps the message loop, which the Windows Forms
 * timer needs before it can fire on the test thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JustInbox.Tests
{
	/// <summary>
	/// Timer mode from the tray: checks on the timer, stops on errors, pops up for friends.
	/// </summary>
	public class TimerTests
	{
		private static void Wait(int milliseconds, Func<bool> done = null)
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Stops when the time is up or when done returns true, and sleeps 10 ms between
			// passes.
			while (watch.ElapsedMilliseconds < milliseconds && (done == null || !done()))
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		private static int Checks(Pop3Server server, string user)
		{
			// Each check logs in once, so the number of USER commands equals the number of checks.
			return server.CommandsOf(user).FindAll(command => command.StartsWith("USER")).Count;
		}

		[Fact]
		public void TimerChecksAgainUntilStopped()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw", Pop3Server.Message("carol@example.com", "Lunch", "c"));
				Program.Account(0, "Ann", server, "ann", "pw");
				MainForm form = Program.Start();
				GlobalData.gTimerWait = 300;
				using (Dialogs dialogs = Dialogs.Accept())
				{
					// The button hides the window and checks once at once, so one check has been
					// logged before any tick.
					Program.Toolbar(form, "TimerButton");
					Assert.False(form.Visible);
					Assert.Equal(1, Checks(server, "ann"));
					Assert.StartsWith("JustInbox Timer Mode - Messages Waiting = 1", form.notifyIcon1.Text);
					Wait(5000, () => Checks(server, "ann") >= 2);
					Assert.True(Checks(server, "ann") >= 2);
					// menuItem3 stops the timer. The count must not change during the 800 ms that
					// follow.
					Program.Menu(form, "menuItem3");
					int checks = Checks(server, "ann");
					Wait(800);
					Assert.Equal(checks, Checks(server, "ann"));
					Assert.True(form.Visible);
					Assert.Empty(dialogs.Seen);
				}
				Program.Stop(form);
			}
		}

		[Fact]
		public void ServerErrorsUpToTheThresholdStopTheTimer()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw", Pop3Server.Message("carol@example.com", "Lunch", "c"));
				// The wrong password makes every check fail.
				Program.Account(0, "Ann", server, "ann", "wrong");
				MainForm form = Program.Start();
				GlobalData.gTimerWait = 200;
				using (Dialogs dialogs = Dialogs.Accept())
				{
					Program.Toolbar(form, "TimerButton");
					// The extra 800 ms after the threshold is reached gives a further check time
					// to appear, and the assert below expects none.
					Wait(5000, () => Checks(server, "ann") >= GlobalData.gErrorThreshold);
					Wait(800);
					Assert.Empty(dialogs.Seen);
				}
				Assert.Equal(GlobalData.gErrorThreshold, Checks(server, "ann"));
				Assert.False(form.WaitTimer.Enabled);
				Assert.Contains("Timeout error", form.notifyIcon1.Text);
				Program.Stop(form);
			}
		}

		// A start with mail from a friend waiting, and a short timer.
		private static MainForm StartWithMailFromAFriend(Pop3Server server)
		{
			server.AddBox("ann", "pw", Pop3Server.Message("alice@example.com", "Hi", "c"));
			Program.Account(0, "Ann", server, "ann", "pw");
			MainForm form = Program.Start();
			// The friend entry is set after Start. It is a prefix of the sender in the waiting
			// mail.
			GlobalData.gFriends[0] = "alice@";
			GlobalData.gFriendsInUse = 1;
			GlobalData.gTimerWait = 300;
			return form;
		}

		[Fact]
		public void FriendPopupShowsInTimerModeUntilSuspended()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				MainForm form = StartWithMailFromAFriend(server);
				using (Dialogs dialogs = new Dialogs((dialog, text) => Program.Click(dialog, "bSuspend")))
				{
					Program.Toolbar(form, "TimerButton");
					// The first check raises one friend popup. Suspend answers it, and later
					// checks raise no more.
					Assert.Single(dialogs.Seen);
					Assert.StartsWith("PopupFriend", dialogs.Seen[0]);
					Wait(5000, () => Checks(server, "ann") >= 2);
					Wait(500);
					Assert.True(Checks(server, "ann") >= 2);
					Assert.Single(dialogs.Seen);
				}
				Program.Menu(form, "menuItem3");
				Program.Stop(form);
			}
		}

		[Fact]
		public void FriendPopupOpenShowsTheWindowAndTheTimerStaysOff()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				MainForm form = StartWithMailFromAFriend(server);
				// Preview shows the window. The timer stays off, so only the first check happens.
				using (new Dialogs((dialog, text) => Program.Click(dialog, "bPreview")))
				{
					Program.Toolbar(form, "TimerButton");
					Wait(800);
				}
				Assert.True(form.Visible);
				Assert.False(form.WaitTimer.Enabled);
				Assert.Equal(1, Checks(server, "ann"));
				Program.Stop(form);
			}
		}

		[Fact]
		public void StartTimerRunFromTheMenuLetsTheTrayStopIt()
		{
			Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw");
				Program.Account(0, "Ann", server, "ann", "pw");
				MainForm form = Program.Start();
				Program.Menu(form, "menuItem6");
				Assert.Equal(1, Checks(server, "ann"));
				// Once the menu starts the timer, its own item is disabled and the stop item in
				// menuItem3 is enabled.
				Assert.False(Program.Field<MenuItem>(form, "CmenuItem6").Enabled);
				Assert.True(Program.Field<MenuItem>(form, "menuItem3").Enabled);
				Program.Menu(form, "menuItem3");
				Assert.False(form.WaitTimer.Enabled);
				Program.Stop(form);
			}
		}

		[Fact]
		public void StartInTimerModeStartsHiddenAndChecking()
		{
			string folder = Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw");
				Program.Account(0, "Ann", server, "ann", "pw");
				Directory.CreateDirectory(folder);
				// gStartupAuto is saved to the options file, so the Start after Restart comes up
				// hidden and checks at once.
				GlobalData.gStartupAuto = true;
				new Util().PutOptions(Path.Combine(folder, "OptionsFile.dat"));
				Program.Restart();
				MainForm form = Program.Start();
				Assert.True(GlobalData.gAutoFlag);
				Assert.Equal(1, Checks(server, "ann"));
				Assert.False(form.Visible);
				Assert.True(form.WaitTimer.Enabled);
				form.WaitTimer.Enabled = false;
				Program.Stop(form);
			}
		}

		[Fact]
		public void HideGoesToTheTrayAndOpenBringsItBack()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			// Hiding shows "Idle" in the tray text. Opening from the tray menu brings the window
			// back with the plain caption.
			Program.Toolbar(form, "hide");
			Assert.False(form.Visible);
			Assert.Equal("JustInbox Idle", form.notifyIcon1.Text);
			Program.Menu(form, "CmenuItem6");
			Assert.True(form.Visible);
			Assert.Equal("JustInbox", form.notifyIcon1.Text);

			string about = null;
			using (new Dialogs((dialog, text) =>
			{
				about = ((AboutForm)dialog).lName.Text + " " + ((AboutForm)dialog).lVersion.Text;
				Dialogs.Press(dialog, DialogResult.OK);
			}))
			{
				Program.Toolbar(form, "About");
			}
			Assert.Equal("JustInbox Version " + typeof(MainForm).Assembly.GetName().Version, about);
			Program.Stop(form);
		}

		[Fact]
		public void HelpLooksForItsFileBesideTheProgram()
		{
			Program.NewOptionsFolder();
			MainForm form = Program.Start();
			// Help is looked for beside the test program's base directory.
			string help = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "justinbox.chm");
			using (Dialogs dialogs = Dialogs.Accept())
			{
				Program.Toolbar(form, "help");
				Program.Menu(form, "MmenuItem9");
				Assert.All(dialogs.Seen, seen => Assert.DoesNotContain("Help File not found", seen));
				// The index of the first message raised after the file is moved aside.
				int seenWithTheFile = dialogs.Seen.Count;
				File.Move(help, help + ".aside");
				try
				{
					Program.Toolbar(form, "help");
				}
				finally
				{
					// The file is put back even if the click throws, so later tests still find it.
					File.Move(help + ".aside", help);
				}
				Assert.Equal("JustInbox - No Help File: Help File not found. Uninstalling and then Installing JustInbox may solve this problem.", dialogs.Seen[seenWithTheFile]);
			}
			Program.Stop(form);
		}
	}
}
