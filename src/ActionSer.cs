using System;

namespace JustInbox
{
	// serializable object ActionSer: the action settings as ActionVars.dat holds them
	[Serializable()]
	public class ActionSer
	{
		public ActionSer()
		{
		}
		//
		// Declare data to be serialized
		public static bool[] aActionActive;
		public static int aActionIcon;
		public static string[] aActionKey;
		public static string[] aActionMail;
		public static string[] aNotifyMail;
		public static string[] aActionName;
		public static string[] aActionRun;
		public static int[] aActionType;
		public static int aActionsInUse;
		public static System.Drawing.Color aActionTextColor;
	}
}
