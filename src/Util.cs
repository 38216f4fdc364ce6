/*
 * Saves and restores ten run options kept in GlobalData, one file per call. GetDefaults fills in
 * the initial values. PutOptions writes each value as its own serialized object. GetOptions must
 * read them back in exactly the same order and with the same types, or the casts fail. A read that
 * fails leaves the current GlobalData values as they were and returns -1, so a caller can fall
 * back to GetDefaults and PutOptions.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace JustInbox
{
	/// <summary>
	/// Keeps the run options in OptionsFile.dat, written with BinaryFormatter in a fixed order.
	/// </summary>
	public class Util
	{
		public Util()
		{
		}

		/// <summary>
		/// Sets the saved options back to their initial values.
		/// </summary>
		public void GetDefaults()
		{
			// 300000 is five minutes: the Options dialog stores minutes times 60000, so the tests
			// read 2 minutes back as 120000.
			GlobalData.gTimerWait = 300000;
			GlobalData.gMsgLines = 20;
			GlobalData.gTrayStartup = false;
			GlobalData.gStartupAuto = false;
			GlobalData.gDeleteLog = true;
			GlobalData.gJunkTest = true;
			GlobalData.gFriendTest = true;
			GlobalData.gDoActionTest = true;
			GlobalData.gShowHeaderFlag = true;
			GlobalData.gTruncateFlag = true;
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, so the file holds only this call's ten
		/// values. Adding, removing or reordering a value here needs the same change in GetOptions,
		/// because neither method writes a version or a count.
		/// </summary>
		public void PutOptions(string path)
		{
			IFormatter formatter = new BinaryFormatter();
			Stream streamWrite = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
			formatter.Serialize(streamWrite, GlobalData.gTimerWait);
			formatter.Serialize(streamWrite, GlobalData.gMsgLines);
			formatter.Serialize(streamWrite, GlobalData.gTrayStartup);
			formatter.Serialize(streamWrite, GlobalData.gStartupAuto);
			formatter.Serialize(streamWrite, GlobalData.gDeleteLog);
			formatter.Serialize(streamWrite, GlobalData.gJunkTest);
			formatter.Serialize(streamWrite, GlobalData.gFriendTest);
			formatter.Serialize(streamWrite, GlobalData.gDoActionTest);
			formatter.Serialize(streamWrite, GlobalData.gShowHeaderFlag);
			formatter.Serialize(streamWrite, GlobalData.gTruncateFlag);
			streamWrite.Close();
		}

		/// <summary>
		/// Reads the options back in the order PutOptions wrote them. Returns -1 when the file
		/// cannot be read.
		/// </summary>
		public int GetOptions(string path)
		{
			// Catches every failure, including a missing file, a truncated stream or a value of
			// another type, and turns it into -1.
			try
			{
				IFormatter formatter = new BinaryFormatter();
				Stream streamRead = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
				try
				{
					// All ten values are read into locals first and assigned only after the last
					// one succeeds, so a file that fails partway changes no global.
					int timerWait = (int)formatter.Deserialize(streamRead);
					int msgLines = (int)formatter.Deserialize(streamRead);
					bool trayStartup = (bool)formatter.Deserialize(streamRead);
					bool startupAuto = (bool)formatter.Deserialize(streamRead);
					bool deleteLog = (bool)formatter.Deserialize(streamRead);
					bool junkTest = (bool)formatter.Deserialize(streamRead);
					bool friendTest = (bool)formatter.Deserialize(streamRead);
					bool doActionTest = (bool)formatter.Deserialize(streamRead);
					bool showHeader = (bool)formatter.Deserialize(streamRead);
					bool truncate = (bool)formatter.Deserialize(streamRead);
					GlobalData.gTimerWait = timerWait;
					GlobalData.gMsgLines = msgLines;
					GlobalData.gTrayStartup = trayStartup;
					GlobalData.gStartupAuto = startupAuto;
					GlobalData.gDeleteLog = deleteLog;
					GlobalData.gJunkTest = junkTest;
					GlobalData.gFriendTest = friendTest;
					GlobalData.gDoActionTest = doActionTest;
					GlobalData.gShowHeaderFlag = showHeader;
					GlobalData.gTruncateFlag = truncate;
				}
				finally
				{
					// Runs even when a cast or a read throws, so the file is closed before the
					// outer catch returns -1.
					streamRead.Close();
				}
			}
			catch (Exception)
			{
				return -1;
			}
			return 0;
		}
	}
}
