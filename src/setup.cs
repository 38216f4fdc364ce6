/*
 * Declares the managed signatures of functions exported by the native setup.dll. The class holds
 * no state and no logic, so each call goes straight through the interop marshaler to the library.
 * Windows must be able to find that library on its DLL search path by the time of the first call.
 * Strings cross as ANSI text, and each StringBuilder argument is a buffer that the native side
 * writes into.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace JustInbox
{
/// <summary>
/// Every member is a static extern, so callers use the class by name and never create an instance.
/// A missing library or export shows up only as DllNotFoundException or EntryPointNotFoundException
/// on the first call to that member.
/// </summary>
public class setup
{
	/// <summary>
	/// CharSet.Ansi converts each string and StringBuilder to the system ANSI code page, so
	/// characters that page cannot represent do not reach the native code intact; every declaration
	/// below uses the same setting.
	/// </summary>
	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int ShellData(IntPtr hwnd, StringBuilder AppData, StringBuilder DocData);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SendIt(string to, string from, string subject, string msg);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int Save(string Un, StringBuilder En);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int Restore(string En, StringBuilder Un);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int CreateAppPath(StringBuilder Path);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int Play(string SoundFile);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int Run(string ProgramFile);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetupWindows();

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int CheckEmail();

	/// <summary>
	/// By default a bool return is marshaled as a 4-byte Win32 BOOL, where any nonzero value
	/// becomes true; the bool results and bool parameters further down follow the same rule.
	/// </summary>
	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool FindInstalledPath(System.Text.StringBuilder ActualPath);

	/// <summary>
	/// The Get and Put methods below take an int first argument that is passed by value, with no
	/// range check on the managed side before the call.
	/// </summary>
	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetServer(int acctIndex, System.Text.StringBuilder ServerHostName);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetPort(int acctIndex);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetAccount(int acctIndex, System.Text.StringBuilder UserName);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetPassword(int acctIndex, System.Text.StringBuilder Password);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetTitle(int acctIndex, System.Text.StringBuilder Title);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool GetActive(int acctIndex);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool GetInUse(int acctIndex);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool StartupViaRegistry();
	
	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool RemoveStartupViaRegistry();

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool CheckExistsStartupViaRegistry();


	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetSMTPServer(StringBuilder SMTP_ServerName);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetSMTPPort();

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetSMTPUsername(StringBuilder SMTP_Username);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetSMTPPassword(StringBuilder SMTP_Password);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int GetSMTPSender(StringBuilder SMTP_Sender);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern bool GetSMTPReqAuth();

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetSMTPServer(string SMTP_ServerName);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetSMTPPort(int SMTP_Port);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetSMTPUsername(string SMTP_Username);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetSMTPPassword(string SMTP_Password);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetSMTPSender(string SMTP_Sender);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int SetSMTPReqAuth(bool SMTP_RequireAuthentication);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutServer(int acctIndex, string ServerHostName);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutPort(int acctIndex, int Port);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutAccount(int acctIndex, string UserName);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutPassword(int acctIndex, string Password);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutTitle(int acctIndex, string Title);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutActive(int acctIndex, bool ActiveStatus);

	[DllImport( "setup.dll", CharSet = CharSet.Ansi )]
	public static extern int PutInUse(int acctIndex, bool InUseStatus);
        
        /// <summary>
        /// The string goes in as a temporary ANSI copy, so the caller does not see any change the
        /// native code makes to it.
        /// </summary>
        [DllImport( "setup.dll", CharSet = CharSet.Ansi )]
        public static extern int SaveIP_PortAddress(string CurrentIP);
}
}
