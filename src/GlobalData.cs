/*
 * Holds the program's shared settings and state as static fields, which forms such as the Friends
 * editor use directly without any instance. Fixed-size arrays are built from capacity fields
 * during type initialization. Static initializers run in textual order, so each capacity and
 * gDummySoundPath must stay above the fields built from them. Lists are kept as an array plus an
 * in-use count, such as gFriends with gFriendsInUse, and only the leading slots hold entries.
 */
using System.Windows.Forms;
using System.Drawing;

namespace JustInbox
{
	/// <summary>
	/// Summary description for GlobalData.
	/// </summary>
	public class GlobalData
	{
		public GlobalData()
		{
		}
		public static bool gSuspendPopup = true;
		public static bool gMsgWaiting;
		public static bool gMsgError;
		public static bool gMsgOflo = false;
		public static bool gRefreshFlag = false;
		public static int gMsgCount = 0;
		public static Rectangle gDeskTopSize;
		public static string ConnectData;
		public static bool ShouldBeHidden;
		public static Bitmap image_on;
		public static Bitmap image_off;
		public static Bitmap friend_sound_on;
		public static Bitmap friend_sound_off;
		public static bool gDefaultOptions = false;
		public static string gOptionsPath;
		public static int gEditActionNo;
		public static int gServerErrors;
		public static bool gProgressCancel = false;
		public static bool gProgressStep = false;
		public static int gScanCount;
		public static bool DelHideFlag = false;
		public static string gSMTPServer;
		public static string gSMTPSender;
		public static string gSMTPUsername;
		public static string gSMTPPassword;
		public static bool gSMTPReqAuth;
		public static int gSMTPPort;
		public static int gActionsInUse;
		public static int gTotDownloads;
		public static int gTotDelItems;
		public static int gTotDelMan;
		public static int gTotDelAuto;
		public static bool gSortTypeNumber = false;
		public static bool gMainFormSizeFlag = false;
		public static bool EDLinkClicked = false;
		public static bool BuyLinkClicked = false;
		/// <summary>
		/// The account arrays below are sized from gMaxAccount, so it must be declared above them.
		/// </summary>
		public static int gMaxAccount = 10;
		public static int gScanMax = 5;
		public static int gErrorThreshold = 2;
		public static int gLogSize = 65536;
		public static int gMaxMessages = 500;
		public static int gTimerWait = 300000;
		public static int gMsgLines = 20;
		public static bool gTrayStartup = false;
		public static bool gAutoFlag = false;
		public static bool gStartupAuto = false;
		public static bool gDeleteLog = true;
		public static bool gJunkTest = true;
		public static bool gFriendTest = true;
		public static bool gDoActionTest = true;
		public static bool gAutoDelete = false;
		public static string gAutoDeleteONToolTip = "Unwanted emails (junk) will be automatically deleted during Inbox Check.";
		public static string gAutoDeleteOFFToolTip = "Unwanted emails (junk) will NOT be automatically deleted.";
		/// <summary>
		/// Each message array is sized by gMaxMessages (500), so any index below 500 is valid in
		/// all of them. Assigning gMaxMessages later at run time does not resize them.
		/// </summary>
		public static string[] gMsgFrom = new string[gMaxMessages];
		public static string[] gMsgTo = new string[gMaxMessages];
		public static string[] gMsgSubject = new string[gMaxMessages];
		public static string[] gMsgDate = new string[gMaxMessages];
		public static string[] gMsgSize = new string[gMaxMessages];
		public static string[] gMsgNo = new string[gMaxMessages];
		public static string[] gMsgText = new string[gMaxMessages];
		public static string[] gMsgAccount = new string[gMaxMessages];
		public static string[] gMsgSequence = new string[gMaxMessages];
		/// <summary>
		/// Windows line break, used to build multi-line message box text.
		/// </summary>
		public static string CRLF = "\r\n";
		/// <summary>
		/// Sized by gMaxMessages, not gMaxAccount, unlike the account arrays that follow.
		/// </summary>
		public static string[] gAcntNo = new string[gMaxMessages];
		/// <summary>
		/// Each account array holds gMaxAccount (10) entries.
		/// </summary>
		public static string[] gServer = new string[gMaxAccount];
		public static string[] gAccount = new string[gMaxAccount];
		public static string[] gPassword = new string[gMaxAccount];
		public static string[] gTitle = new string[gMaxAccount];
		public static bool[] gActive = new bool[gMaxAccount];
		public static bool[] gInUse = new bool[gMaxAccount];
		public static int[] gPort = new int[gMaxAccount];
		public static int gHeaderIndex;
		public static bool gShowHeaderFlag = true;
		public static bool gTruncateFlag = true;
		public static string[] gHeader = new string[gMaxMessages];
		/// <summary>
		/// Declared just above the action arrays it sizes. Below them it would still be 0 when they
		/// are built, leaving each array with no slots.
		/// </summary>
		public static int gMaxActions = 20;
		public static bool[] gActionActive = new bool[gMaxActions];
		public static int gActionIcon = 2;
		public static string[] gActionKey = new string[gMaxActions];
		public static string[] gActionMail = new string[gMaxActions];
		public static string[] gNotifyMail = new string[gMaxActions];
		public static string[] gActionName = new string[gMaxActions];
		public static string[] gActionRun = new string[gMaxActions];
		public static int[] gActionType = new int[gMaxActions];
		public static Color gActionTextColor = Color.Green;
		/// <summary>
		/// Sizes gFoes, gFoesSelectFlag and gFoeHits, each 100 long.
		/// </summary>
		public static int gMaxFoes = 100;
		public static int gFoesInUse = 0;
		public static bool gExistingFoes = false;
		public static Color gFoesTextColor = Color.Blue;
		public static int gFoesIcon = 3;
		public static string[] gFoes = new string[gMaxFoes];
		public static bool[] gFoesSelectFlag = new bool[gMaxFoes];
		/// <summary>
		/// Placeholder stored when no friend sound is set. gFriendSoundPath copies it during
		/// initialization, so it must stay above that field.
		/// </summary>
		public static string gDummySoundPath = "No Sound Path";		
		public static bool gFriendFound = false;
		/// <summary>
		/// Caps the friends list: the Friends form refuses Add once its list holds 50 items, which
		/// matches the 50 slots of gFriends.
		/// </summary>
		public static int gMaxFriends = 50;
		/// <summary>
		/// Number of leading gFriends slots in use. The Friends form reads this many on load and
		/// sets it from its list count on OK.
		/// </summary>
		public static int gFriendsInUse = 0;
		/// <summary>
		/// Changed by the Friends color dialog and saved with the friends file.
		/// </summary>
		public static Color gFriendsTextColor = Color.Red;
		public static int gFriendsIcon = 1;
		public static string[] gFriends = new string[gMaxFriends];
		public static bool gFriendsSound = false;
		public static string gFriendSoundPath = gDummySoundPath;
		/// <summary>
		/// Mirrors the Friends popup check box, which writes it on every change.
		/// </summary>
		public static bool gShowFriendPopup = true;
		public static int[] gFoeHits = new int[gMaxFoes];
	}
}
