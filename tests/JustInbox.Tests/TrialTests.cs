/*
 * Tests that a trial that has ended stops the program where the trial check runs. EndTrial writes
 * a trial start 30 days back into the options folder's Settings.txt. Each test then expects the
 * Trial Ended dialog, a disposed window, no POP3 commands and no Stats.dat.
 */
using System;
using System.IO;
using Xunit;

namespace JustInbox.Tests
{
	/// <summary>
	/// Once the 28-day trial has ended, closing TrialEnd ends the program where the check found it.
	/// </summary>
	public class TrialTests
	{
		// Moves the trial's first day, as setup.dll's store keeps it, 30 days back.
		private static void EndTrial(string folder)
		{
			Directory.CreateDirectory(folder);
			// This gives whole days since 1970-01-01 UTC. Subtracting 30 puts the start past a
			// 28-day trial.
			long today = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalDays;
			// Appending keeps any lines already in the file.
			File.AppendAllText(Path.Combine(folder, "Settings.txt"), "TrialStart=" + (today - 30) + "\n");
		}

		[Fact]
		public void StartAfterTheTrialShowsTrialEndAndEnds()
		{
			string folder = Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw");
				Program.Account(0, "Ann", server, "ann", "pw");
				// Startup in timer mode is saved, so without the trial check this Start would log
				// in at once.
				GlobalData.gStartupAuto = true;
				new Util().PutOptions(Path.Combine(folder, "OptionsFile.dat"));
				Program.Restart();
				EndTrial(folder);
				MainForm form;
				using (Dialogs dialogs = Dialogs.Accept())
				{
					form = Program.Start();
					Assert.Equal(new[] { "JustInbox - Trial Ended: " }, dialogs.Seen);
				}
				Assert.True(form.IsDisposed);
				// No POP3 command was sent, so the trial check ran before any mail check.
				Assert.Empty(server.Commands);
				Assert.False(File.Exists(Path.Combine(folder, "Stats.dat")));
				// Stats.dat must not exist under the path built with a backslash either.
				Assert.False(File.Exists(GlobalData.gOptionsPath + "\\Stats.dat"));
			}
		}

		[Fact]
		public void CheckAfterTheTrialEndedDuringARunEnds()
		{
			string folder = Program.NewOptionsFolder();
			using (Pop3Server server = new Pop3Server())
			{
				server.AddBox("ann", "pw");
				Program.Account(0, "Ann", server, "ann", "pw");
				MainForm form = Program.Start();
				// The trial ends after a normal start, so the DownloadNow check is where the trial
				// check runs.
				EndTrial(folder);
				using (Dialogs dialogs = Dialogs.Accept())
				{
					Program.Toolbar(form, "DownloadNow");
					Assert.Equal(new[] { "JustInbox - Trial Ended: " }, dialogs.Seen);
				}
				Assert.True(form.IsDisposed);
				Assert.Empty(server.Commands);
				Assert.False(File.Exists(Path.Combine(folder, "Stats.dat")));
			}
		}
	}
}
