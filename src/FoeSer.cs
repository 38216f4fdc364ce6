using System;

namespace JustInbox
{
	// serializable object FoeSer
	[Serializable()]
	public class FoeSer
	{
		public FoeSer()
		{
		}
		//
		// Declare data to be serialized
		public static int fFoesInUse = 0;
		/// <summary>
		/// These defaults (no identifiers, black text, icon 1) hold until bOK_Click copies the
		/// global settings in.
		/// </summary>
		public static System.Drawing.Color fFoesTextColor = System.Drawing.Color.Black;
		public static int fFoesIcon = 1;
		/// <summary>
		/// This holds the same array reference as GlobalData.gFoes, not a copy.
		/// </summary>
		public static string[] fFoes;
		public static bool[] fFoesSelectFlag;
	}
}
