/*
 * Tests that the first start writes an options file with the defaults, that a new start reads back
 * values saved through Util.PutOptions, and that a file which cannot be read is replaced by the
 * defaults.
 */
using System.IO;
using Xunit;

namespace JustInbox.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartWritesTheOptionsAndTheNextStartReadsThem()
		{
			string folder = Program.NewOptionsFolder();
			MainForm form = Program.Start();
			Assert.True(form.Visible);
			// The image and column counts of the default window, and 20 message lines as the
			// default.
			Assert.Equal(12, form.mainToolbar.ImageList.Images.Count);
			Assert.Equal(10, form.listView1.Columns.Count);
			Assert.True(File.Exists(Path.Combine(folder, "OptionsFile.dat")));
			Assert.Equal(20, GlobalData.gMsgLines);
			Program.Stop(form);

			// The options dialog saves through Util; a new start reads what it saved.
			GlobalData.gMsgLines = 5;
			GlobalData.gJunkTest = false;
			// PutOptions writes the current GlobalData values into the same file that Start reads.
			new Util().PutOptions(Path.Combine(folder, "OptionsFile.dat"));
			Program.Restart();
			form = Program.Start();
			Assert.Equal(5, GlobalData.gMsgLines);
			Assert.False(GlobalData.gJunkTest);
			Program.Stop(form);
		}

		[Fact]
		public void UnreadableOptionsAreReplacedByTheDefaults()
		{
			string folder = Program.NewOptionsFolder();
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "OptionsFile.dat"), "not options");
			// A value other than the default shows that Start put back the default of 20.
			GlobalData.gMsgLines = 3;
			MainForm form = Program.Start();
			Assert.Equal(20, GlobalData.gMsgLines);
			// GetOptions returns 0 on the file as Start has left it.
			Assert.Equal(0, new Util().GetOptions(Path.Combine(folder, "OptionsFile.dat")));
			Program.Stop(form);
		}
	}
}
