/*
 * Runs the main window and tray icon of a POP3 mail checker. At startup it loads saved settings,
 * account details and statistics into GlobalData. It then lists waiting messages, previews them
 * and deletes chosen ones on their servers. Every check goes through getListViewData, either once
 * from a button or menu, or repeatedly in timer mode. In timer mode WaitTimer re-arms after each
 * check until the user stops it, an error streak reaches the threshold or the message limit is
 * hit. Deletion logs in to each active account over its own socket, sends DELE for that account's
 * selected rows, then reloads the list. Most shared state lives in static GlobalData fields, above
 * all gAutoFlag, which picks timer or manual behaviour in many handlers, and the counters and
 * flags are written to Stats.dat on close and read back on the next Load.
 */
namespace JustInbox
{
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;

  public partial class MainForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Windows message number tested in WndProc. Seeing it sets WindowsShutdown, which lets
    /// MainForm_Closing save statistics and exit without the Yes/No prompt that would otherwise
    /// wait for an answer during logoff or shutdown.
    /// </summary>
    private const int WM_QUERYENDSESSION = 17;
    private System.ComponentModel.IContainer components;
  
    /// <summary>
    /// Column order fixes the SubItems indices the code reads: 0 Status, 1 Item (sent as the DELE
    /// number), 2 From, 3 Subject, 4 Size K, 5 To, 6 Account, 7 Date Sent, 8 Index into the
    /// GlobalData message arrays, 9 account number. Reordering the columns in InitializeComponent
    /// breaks preview, sorting and deletion together.
    /// </summary>
    public System.Windows.Forms.ListView listView1;
    public IPHostEntry ipHostInfo;
    public IPAddress ipAddress;
    public IPEndPoint remoteEP;
    public Socket socketTCP;

    /// <summary>
    /// Held in a static field so the named mutex stays referenced for the whole run; a second
    /// launch finds it owned and stops in Main.
    /// </summary>
    static Mutex s_Mutex;
    /// <summary>
    /// Static and set only by WndProc, so once a shutdown query is seen it stays true until the
    /// process ends.
    /// </summary>
    static bool WindowsShutdown = false;
    /// <summary>
    /// Set by getListViewData when consecutive failed timer checks reach
    /// GlobalData.gErrorThreshold; while it is true the WaitTimer is not re-armed, which ends the
    /// timer loop.
    /// </summary>
    bool timeoutFlag;
    public string dMsgBuf;
    public string response;

    static ArrayList hashBuffer = new ArrayList();
    static ArrayList jobBuffer = new ArrayList();

    string textLine;
    int bytesSent;
    public int bytesRec;
    public string crlf;
    /// <summary>
    /// Running count for one DeleteUnwantedMail call: reset at its start and increased by an
    /// account's total only after that account's QUIT has been sent.
    /// </summary>
    int deletes;

    setup setup;
    ListViewColumnSorter lvwColumnSorter;
    SearchData SearchData;

    DeleteForm DelForm;
    /// <summary>
    /// Size restored each time the window is brought back. It is captured from the form itself the
    /// first time the tray Open item is used (CmenuItem6_Click) and reapplied on every later
    /// restore.
    /// </summary>
    Size JustInboxSize;

    private System.Windows.Forms.ColumnHeader Status;
    private System.Windows.Forms.ColumnHeader Item;
    private System.Windows.Forms.ColumnHeader From;
    private System.Windows.Forms.ColumnHeader Subject;
    private System.Windows.Forms.ColumnHeader SizeKB;
    private System.Windows.Forms.ColumnHeader To;
    private System.Windows.Forms.ColumnHeader Account;
    private System.Windows.Forms.ColumnHeader Date;
    private System.Windows.Forms.ContextMenu contextMenu1;
    public System.Windows.Forms.NotifyIcon notifyIcon1;
    /// <summary>
    /// Width is 0 in InitializeComponent, so this column is invisible. DeleteUnwantedMail compares
    /// its text, such as "2", with the account loop counter to decide which server a row belongs
    /// to.
    /// </summary>
    private System.Windows.Forms.ColumnHeader AcntNo;
    public System.Windows.Forms.Label LVTime;
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem MmenuItem1;
    private System.Windows.Forms.MenuItem MmenuItem2;
    protected internal System.Windows.Forms.MenuItem MmenuItem3;
    private System.Windows.Forms.MenuItem MmenuItem4;
    private System.Windows.Forms.MenuItem MmenuItem5;
    private System.Windows.Forms.MenuItem MmenuItem6;
    private System.Windows.Forms.MenuItem MmenuItem7;
    private System.Windows.Forms.MenuItem MmenuItem8;
    private System.Windows.Forms.MenuItem MmenuItem9;
    private System.Windows.Forms.MenuItem MmenuItem10;
    public System.Windows.Forms.ToolBar mainToolbar;
    private System.Windows.Forms.ImageList ButtonImages;
    private System.Windows.Forms.MenuItem CmenuItem6;
    private System.Windows.Forms.MenuItem menuItem3;
    public System.Windows.Forms.ImageList TrayIcons;
    public System.Windows.Forms.Timer WaitTimer;
    private System.Windows.Forms.ToolBarButton toolBarButton14;
    private System.Windows.Forms.ToolBarButton toolBarButton16;
    private System.Windows.Forms.ToolBarButton DownloadNow;
    private System.Windows.Forms.ToolBarButton DeleteMail;
    private System.Windows.Forms.ToolBarButton AccountSetup;
    private System.Windows.Forms.ToolBarButton AccountStatus;
    private System.Windows.Forms.ToolBarButton RunOptions;
    private System.Windows.Forms.ToolBarButton Exit;
    private System.Windows.Forms.ToolBarButton toolBarButton15;
    private System.Windows.Forms.MenuItem menuItem6;
    private System.Windows.Forms.ToolBarButton Sep1;
    private System.Windows.Forms.ToolBarButton Sep2;
    private System.Windows.Forms.ToolBarButton Sep3;
    private System.Windows.Forms.ToolBarButton Sep4;
    private System.Windows.Forms.ToolBarButton Sep5;
    private System.Windows.Forms.ToolBarButton Sep7;
    private System.Windows.Forms.ToolBarButton TimerButton;
    private System.Windows.Forms.ToolBarButton Sep6;
    private System.Windows.Forms.ToolBarButton Sep8;
    private System.Windows.Forms.ToolBarButton Help;
    private System.Windows.Forms.ToolBarButton Sep9;
    private System.Windows.Forms.ToolBarButton About;
    private System.Windows.Forms.ToolBarButton Sep10;
    private System.Windows.Forms.ToolBarButton ViewLog;
    private System.Windows.Forms.ToolBarButton Sep11;
    private System.Windows.Forms.ToolBarButton Sep12;
    private System.Windows.Forms.ToolBarButton Sep13;
    private System.Windows.Forms.ToolBarButton Sep14;
    private System.Windows.Forms.ToolBarButton buttonHide;
    private System.Windows.Forms.ToolBarButton Sep17;
    /// <summary>
    /// Hidden the same way (width 0). Its number indexes gMsgText, gMsgFrom and the other
    /// GlobalData message arrays, so preview and logging still pick the right message after the
    /// rows are re-sorted.
    /// </summary>
    private System.Windows.Forms.ColumnHeader Seq;
    private System.Windows.Forms.ContextMenu contextMenuLV;
    private System.Windows.Forms.MenuItem CmenuItemLV_View;
    private System.Windows.Forms.MenuItem CmenuItemLV_Close;
    private System.Windows.Forms.MenuItem menuItem7;
    public System.Windows.Forms.ImageList LVIcons;
    private System.Windows.Forms.MenuItem menuItem5;
    private System.Windows.Forms.MenuItem menuItem8;
    private System.Windows.Forms.MenuItem menuItem10;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItem12;
    private System.Windows.Forms.MenuItem menuItem13;
    private System.Windows.Forms.MenuItem menuItem14;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuItem11;
    /// <summary>
    /// Tray icons built from TrayIcons images 0 to 5 in MainForm_Load. As used below: 0 manual or
    /// idle with nothing waiting, 1 while a check runs, 2 timer mode with nothing waiting, 3 manual
    /// or hidden with messages, 4 timer mode with messages, 5 timer mode after a connection error.
    /// </summary>
    private System.Drawing.Icon Icon0;
    private System.Drawing.Icon Icon1;
    private System.Drawing.Icon Icon2;
    private System.Drawing.Icon Icon3;
    private System.Drawing.Icon Icon4;
    private System.Windows.Forms.CheckBox checkBox1;
    private System.Windows.Forms.ToolBarButton KeySearch;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.CheckBox cbFriendSound;
    private System.Windows.Forms.PictureBox pictureBox2;
    private System.Drawing.Icon Icon5;

    /// <summary>
    /// Frees the components container and the tray icon only on explicit disposal; the base class
    /// call runs on both the explicit and the finalizer path.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
        //'The tray icon is not held by components: remove it while the display is open
        notifyIcon1.Dispose();
      }
      base.Dispose(disposing);
    } //Dispose
    
    /// <summary>
    /// Builds the window in code: ten list columns with the last two at zero width, the list and
    /// tray context menus, the Actions, Tools and Help menus, and a toolbar. Each toolbar button
    /// carries a Tag string that mainToolbar_ButtonClick switches on and an ImageIndex that
    /// MainForm_Load fills with an embedded image. The form starts Minimized with ShowInTaskbar
    /// off, so with ShouldBeHidden set in Main the first SizeChanged hides it to the tray. The
    /// texts set here for checkBox1 and cbFriendSound are replaced in MainForm_Load from the
    /// restored flags.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("");
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
      this.listView1 = new System.Windows.Forms.ListView();
      this.Status = new System.Windows.Forms.ColumnHeader();
      this.Item = new System.Windows.Forms.ColumnHeader();
      this.From = new System.Windows.Forms.ColumnHeader();
      this.Subject = new System.Windows.Forms.ColumnHeader();
      this.SizeKB = new System.Windows.Forms.ColumnHeader();
      this.To = new System.Windows.Forms.ColumnHeader();
      this.Account = new System.Windows.Forms.ColumnHeader();
      this.Date = new System.Windows.Forms.ColumnHeader();
      this.Seq = new System.Windows.Forms.ColumnHeader();
      this.AcntNo = new System.Windows.Forms.ColumnHeader();
      this.contextMenuLV = new System.Windows.Forms.ContextMenu();
      this.CmenuItemLV_View = new System.Windows.Forms.MenuItem();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.CmenuItemLV_Close = new System.Windows.Forms.MenuItem();
      this.contextMenu1 = new System.Windows.Forms.ContextMenu();
      this.CmenuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
      this.LVTime = new System.Windows.Forms.Label();
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.MmenuItem1 = new System.Windows.Forms.MenuItem();
      this.MmenuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItem12 = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.MmenuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItem13 = new System.Windows.Forms.MenuItem();
      this.menuItem10 = new System.Windows.Forms.MenuItem();
      this.menuItem14 = new System.Windows.Forms.MenuItem();
      this.MmenuItem4 = new System.Windows.Forms.MenuItem();
      this.MmenuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItem11 = new System.Windows.Forms.MenuItem();
      this.MmenuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.MmenuItem7 = new System.Windows.Forms.MenuItem();
      this.MmenuItem8 = new System.Windows.Forms.MenuItem();
      this.MmenuItem9 = new System.Windows.Forms.MenuItem();
      this.MmenuItem10 = new System.Windows.Forms.MenuItem();
      this.mainToolbar = new System.Windows.Forms.ToolBar();
      this.Sep1 = new System.Windows.Forms.ToolBarButton();
      this.DownloadNow = new System.Windows.Forms.ToolBarButton();
      this.Sep2 = new System.Windows.Forms.ToolBarButton();
      this.DeleteMail = new System.Windows.Forms.ToolBarButton();
      this.Sep3 = new System.Windows.Forms.ToolBarButton();
      this.AccountSetup = new System.Windows.Forms.ToolBarButton();
      this.Sep4 = new System.Windows.Forms.ToolBarButton();
      this.AccountStatus = new System.Windows.Forms.ToolBarButton();
      this.Sep5 = new System.Windows.Forms.ToolBarButton();
      this.TimerButton = new System.Windows.Forms.ToolBarButton();
      this.Sep6 = new System.Windows.Forms.ToolBarButton();
      this.RunOptions = new System.Windows.Forms.ToolBarButton();
      this.Sep7 = new System.Windows.Forms.ToolBarButton();
      this.ViewLog = new System.Windows.Forms.ToolBarButton();
      this.Sep8 = new System.Windows.Forms.ToolBarButton();
      this.buttonHide = new System.Windows.Forms.ToolBarButton();
      this.Sep14 = new System.Windows.Forms.ToolBarButton();
      this.KeySearch = new System.Windows.Forms.ToolBarButton();
      this.Sep11 = new System.Windows.Forms.ToolBarButton();
      this.Exit = new System.Windows.Forms.ToolBarButton();
      this.Sep9 = new System.Windows.Forms.ToolBarButton();
      this.Sep12 = new System.Windows.Forms.ToolBarButton();
      this.Sep13 = new System.Windows.Forms.ToolBarButton();
      this.Sep10 = new System.Windows.Forms.ToolBarButton();
      this.Help = new System.Windows.Forms.ToolBarButton();
      this.Sep17 = new System.Windows.Forms.ToolBarButton();
      this.About = new System.Windows.Forms.ToolBarButton();
      this.ButtonImages = new System.Windows.Forms.ImageList(this.components);
      this.TrayIcons = new System.Windows.Forms.ImageList(this.components);
      this.WaitTimer = new System.Windows.Forms.Timer(this.components);
      this.toolBarButton16 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton14 = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton15 = new System.Windows.Forms.ToolBarButton();
      this.LVIcons = new System.Windows.Forms.ImageList(this.components);
      this.checkBox1 = new System.Windows.Forms.CheckBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.cbFriendSound = new System.Windows.Forms.CheckBox();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // listView1
      // 
      this.listView1.Alignment = System.Windows.Forms.ListViewAlignment.Default;
      this.listView1.BackColor = System.Drawing.SystemColors.ControlLight;
      this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Status,
            this.Item,
            this.From,
            this.Subject,
            this.SizeKB,
            this.To,
            this.Account,
            this.Date,
            this.Seq,
            this.AcntNo});
      this.listView1.ContextMenu = this.contextMenuLV;
      this.listView1.FullRowSelect = true;
      this.listView1.HideSelection = false;
      listViewItem1.StateImageIndex = 0;
      this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
      this.listView1.Location = new System.Drawing.Point(8, 64);
      this.listView1.Name = "listView1";
      this.listView1.Size = new System.Drawing.Size(736, 392);
      this.listView1.TabIndex = 12;
      this.listView1.View = System.Windows.Forms.View.Details;
      this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
      this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
      this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
      // 
      // Status
      // 
      this.Status.Text = "Status";
      this.Status.Width = 48;
      // 
      // Item
      // 
      this.Item.Text = "Item";
      this.Item.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.Item.Width = 40;
      // 
      // From
      // 
      this.From.Text = "From";
      this.From.Width = 140;
      // 
      // Subject
      // 
      this.Subject.Text = "Subject";
      this.Subject.Width = 180;
      // 
      // SizeKB
      // 
      this.SizeKB.Text = "Size K";
      this.SizeKB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.SizeKB.Width = 48;
      // 
      // To
      // 
      this.To.Text = "To";
      this.To.Width = 127;
      // 
      // Account
      // 
      this.Account.Text = "Account";
      // 
      // Date
      // 
      this.Date.Text = "Date Sent";
      this.Date.Width = 70;
      // 
      // Seq
      // 
      this.Seq.Text = "Index";
      this.Seq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.Seq.Width = 0;
      // 
      // AcntNo
      // 
      this.AcntNo.Text = "AcntNo";
      this.AcntNo.Width = 0;
      // 
      // contextMenuLV
      // 
      this.contextMenuLV.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.CmenuItemLV_View,
            this.menuItem7,
            this.CmenuItemLV_Close});
      // 
      // CmenuItemLV_View
      // 
      this.CmenuItemLV_View.Index = 0;
      this.CmenuItemLV_View.Text = "&Preview Message";
      this.CmenuItemLV_View.Click += new System.EventHandler(this.CmenuItemLV_View_Click);
      // 
      // menuItem7
      // 
      this.menuItem7.Index = 1;
      this.menuItem7.Text = "Delete Selected Message(s)";
      this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
      // 
      // CmenuItemLV_Close
      // 
      this.CmenuItemLV_Close.Index = 2;
      this.CmenuItemLV_Close.Text = "&Close";
      // 
      // contextMenu1
      // 
      this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.CmenuItem6,
            this.menuItem3});
      // 
      // CmenuItem6
      // 
      this.CmenuItem6.DefaultItem = true;
      this.CmenuItem6.Index = 0;
      this.CmenuItem6.Text = "&Open";
      this.CmenuItem6.Click += new System.EventHandler(this.CmenuItem6_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.Index = 1;
      this.menuItem3.Text = "S&top Timer";
      this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
      // 
      // notifyIcon1
      // 
      this.notifyIcon1.ContextMenu = this.contextMenu1;
      this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
      this.notifyIcon1.Text = "JustInbox";
      this.notifyIcon1.Visible = true;
      this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
      // 
      // LVTime
      // 
      this.LVTime.BackColor = System.Drawing.SystemColors.Control;
      this.LVTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.LVTime.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LVTime.ForeColor = System.Drawing.SystemColors.ActiveCaption;
      this.LVTime.Location = new System.Drawing.Point(8, 468);
      this.LVTime.Name = "LVTime";
      this.LVTime.Size = new System.Drawing.Size(408, 16);
      this.LVTime.TabIndex = 12;
      this.LVTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MmenuItem1,
            this.MmenuItem5,
            this.MmenuItem8});
      // 
      // MmenuItem1
      // 
      this.MmenuItem1.Index = 0;
      this.MmenuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MmenuItem2,
            this.menuItem6,
            this.menuItem1,
            this.menuItem5,
            this.menuItem12,
            this.menuItem8,
            this.MmenuItem3,
            this.menuItem13,
            this.menuItem10,
            this.menuItem14,
            this.MmenuItem4});
      this.MmenuItem1.Text = "&Actions";
      // 
      // MmenuItem2
      // 
      this.MmenuItem2.DefaultItem = true;
      this.MmenuItem2.Index = 0;
      this.MmenuItem2.Text = "&Check Email Now";
      this.MmenuItem2.Click += new System.EventHandler(this.MmenuItem2_Click);
      // 
      // menuItem6
      // 
      this.menuItem6.Index = 1;
      this.menuItem6.Text = "&Start Timer Run";
      this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 2;
      this.menuItem1.Text = "-";
      // 
      // menuItem5
      // 
      this.menuItem5.Index = 3;
      this.menuItem5.Text = "&Delete Email Messages";
      this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click_1);
      // 
      // menuItem12
      // 
      this.menuItem12.Index = 4;
      this.menuItem12.Text = "-";
      // 
      // menuItem8
      // 
      this.menuItem8.Index = 5;
      this.menuItem8.Text = "View  &Log";
      this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
      // 
      // MmenuItem3
      // 
      this.MmenuItem3.Index = 6;
      this.MmenuItem3.Text = "&View Account Status";
      this.MmenuItem3.Click += new System.EventHandler(this.MmenuItem3_Click);
      // 
      // menuItem13
      // 
      this.menuItem13.Index = 7;
      this.menuItem13.Text = "-";
      // 
      // menuItem10
      // 
      this.menuItem10.Index = 8;
      this.menuItem10.Text = "&Hide JustInbox";
      this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
      // 
      // menuItem14
      // 
      this.menuItem14.Index = 9;
      this.menuItem14.Text = "-";
      // 
      // MmenuItem4
      // 
      this.MmenuItem4.Index = 10;
      this.MmenuItem4.Text = "E&xit";
      this.MmenuItem4.Click += new System.EventHandler(this.MmenuItem4_Click);
      // 
      // MmenuItem5
      // 
      this.MmenuItem5.Index = 1;
      this.MmenuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem11,
            this.MmenuItem6,
            this.menuItem2,
            this.MmenuItem7});
      this.MmenuItem5.Text = "&Tools";
      // 
      // menuItem11
      // 
      this.menuItem11.Index = 0;
      this.menuItem11.Text = "Set Analysis &Keys";
      this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
      // 
      // MmenuItem6
      // 
      this.MmenuItem6.Index = 1;
      this.MmenuItem6.Text = "&Email Account Setup";
      this.MmenuItem6.Click += new System.EventHandler(this.MmenuItem6_Click);
      // 
      // menuItem2
      // 
      this.menuItem2.Index = 2;
      this.menuItem2.Text = "-";
      // 
      // MmenuItem7
      // 
      this.MmenuItem7.Index = 3;
      this.MmenuItem7.Text = "&Options";
      this.MmenuItem7.Click += new System.EventHandler(this.MmenuItem7_Click);
      // 
      // MmenuItem8
      // 
      this.MmenuItem8.Index = 2;
      this.MmenuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MmenuItem9,
            this.MmenuItem10});
      this.MmenuItem8.Text = "&Help";
      // 
      // MmenuItem9
      // 
      this.MmenuItem9.Index = 0;
      this.MmenuItem9.Text = "Hel&p Contents";
      this.MmenuItem9.Click += new System.EventHandler(this.MmenuItem9_Click);
      // 
      // MmenuItem10
      // 
      this.MmenuItem10.Index = 1;
      this.MmenuItem10.Text = "A&bout JustInbox";
      this.MmenuItem10.Click += new System.EventHandler(this.MmenuItem10_Click);
      // 
      // mainToolbar
      // 
      this.mainToolbar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
      this.mainToolbar.AutoSize = false;
      this.mainToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.Sep1,
            this.DownloadNow,
            this.Sep2,
            this.DeleteMail,
            this.Sep3,
            this.AccountSetup,
            this.Sep4,
            this.AccountStatus,
            this.Sep5,
            this.TimerButton,
            this.Sep6,
            this.RunOptions,
            this.Sep7,
            this.ViewLog,
            this.Sep8,
            this.buttonHide,
            this.Sep14,
            this.KeySearch,
            this.Sep11,
            this.Exit,
            this.Sep9,
            this.Sep12,
            this.Sep13,
            this.Sep10,
            this.Help,
            this.Sep17,
            this.About});
      this.mainToolbar.ButtonSize = new System.Drawing.Size(52, 52);
      this.mainToolbar.Dock = System.Windows.Forms.DockStyle.None;
      this.mainToolbar.DropDownArrows = true;
      this.mainToolbar.ImageList = this.ButtonImages;
      this.mainToolbar.Location = new System.Drawing.Point(0, 0);
      this.mainToolbar.Name = "mainToolbar";
      this.mainToolbar.ShowToolTips = true;
      this.mainToolbar.Size = new System.Drawing.Size(744, 64);
      this.mainToolbar.TabIndex = 11;
      this.mainToolbar.TabStop = true;
      this.mainToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolbar_ButtonClick);
      // 
      // Sep1
      // 
      this.Sep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      this.Sep1.Tag = "";
      // 
      // DownloadNow
      // 
      this.DownloadNow.ImageIndex = 0;
      this.DownloadNow.Tag = "DownloadNow";
      this.DownloadNow.Text = "Check";
      this.DownloadNow.ToolTipText = "Check Email Now";
      // 
      // Sep2
      // 
      this.Sep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // DeleteMail
      // 
      this.DeleteMail.ImageIndex = 1;
      this.DeleteMail.Tag = "DeleteMail";
      this.DeleteMail.Text = "Delete";
      this.DeleteMail.ToolTipText = "Delete Selected Mail Items";
      // 
      // Sep3
      // 
      this.Sep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // AccountSetup
      // 
      this.AccountSetup.ImageIndex = 2;
      this.AccountSetup.Tag = "AccountSetup";
      this.AccountSetup.Text = "Accounts";
      this.AccountSetup.ToolTipText = "Setup and Maintain Email Accounts";
      // 
      // Sep4
      // 
      this.Sep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // AccountStatus
      // 
      this.AccountStatus.ImageIndex = 3;
      this.AccountStatus.Tag = "AccountStatus";
      this.AccountStatus.Text = "Status";
      this.AccountStatus.ToolTipText = "Account Status and Statistics";
      // 
      // Sep5
      // 
      this.Sep5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // TimerButton
      // 
      this.TimerButton.ImageIndex = 6;
      this.TimerButton.Tag = "TimerButton";
      this.TimerButton.Text = "Timer";
      this.TimerButton.ToolTipText = "Run in Timer Mode";
      // 
      // Sep6
      // 
      this.Sep6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // RunOptions
      // 
      this.RunOptions.ImageIndex = 4;
      this.RunOptions.Tag = "RunOptions";
      this.RunOptions.Text = "Options";
      this.RunOptions.ToolTipText = "Set Options";
      // 
      // Sep7
      // 
      this.Sep7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // ViewLog
      // 
      this.ViewLog.ImageIndex = 9;
      this.ViewLog.Tag = "ViewLog";
      this.ViewLog.Text = "View Log";
      this.ViewLog.ToolTipText = "View Activity Log";
      // 
      // Sep8
      // 
      this.Sep8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // buttonHide
      // 
      this.buttonHide.ImageIndex = 10;
      this.buttonHide.Tag = "hide";
      this.buttonHide.Text = "Hide";
      this.buttonHide.ToolTipText = "Hide to Tray (NOTE Does not start or restore the Timer Mode)";
      // 
      // Sep14
      // 
      this.Sep14.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // KeySearch
      // 
      this.KeySearch.ImageIndex = 11;
      this.KeySearch.Tag = "KeySearch";
      this.KeySearch.Text = "Set Keys";
      this.KeySearch.ToolTipText = "Manage Search Keys";
      // 
      // Sep11
      // 
      this.Sep11.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // Exit
      // 
      this.Exit.ImageIndex = 5;
      this.Exit.Tag = "Exit";
      this.Exit.Text = "Exit";
      this.Exit.ToolTipText = "Close JustInbox";
      // 
      // Sep9
      // 
      this.Sep9.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // Sep12
      // 
      this.Sep12.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // Sep13
      // 
      this.Sep13.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // Sep10
      // 
      this.Sep10.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // Help
      // 
      this.Help.ImageIndex = 7;
      this.Help.Tag = "help";
      this.Help.Text = "Help";
      this.Help.ToolTipText = "JustInbox Help";
      // 
      // Sep17
      // 
      this.Sep17.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // About
      // 
      this.About.ImageIndex = 8;
      this.About.Tag = "About";
      this.About.Text = "About";
      this.About.ToolTipText = "About JustInbox";
      // 
      // ButtonImages
      // 
      this.ButtonImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.ButtonImages.ImageSize = new System.Drawing.Size(32, 32);
      this.ButtonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ButtonImages.ImageStream")));
      this.ButtonImages.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // TrayIcons
      // 
      this.TrayIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.TrayIcons.ImageSize = new System.Drawing.Size(16, 16);
      this.TrayIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TrayIcons.ImageStream")));
      this.TrayIcons.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // WaitTimer
      // 
      this.WaitTimer.Tick += new System.EventHandler(this.WaitTimer_Tick);
      // 
      // toolBarButton16
      // 
      this.toolBarButton16.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolBarButton14
      // 
      this.toolBarButton14.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolBarButton15
      // 
      this.toolBarButton15.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // LVIcons
      // 
      this.LVIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.LVIcons.ImageSize = new System.Drawing.Size(16, 16);
      this.LVIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("LVIcons.ImageStream")));
      this.LVIcons.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // checkBox1
      // 
      this.checkBox1.BackColor = System.Drawing.SystemColors.Control;
      this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.checkBox1.ForeColor = System.Drawing.SystemColors.MenuText;
      this.checkBox1.Location = new System.Drawing.Point(632, 464);
      this.checkBox1.Name = "checkBox1";
      this.checkBox1.Size = new System.Drawing.Size(112, 24);
      this.checkBox1.TabIndex = 14;
      this.checkBox1.Text = "AutoDelete ";
      this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
      // 
      // pictureBox1
      // 
      this.pictureBox1.Location = new System.Drawing.Point(608, 464);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(24, 24);
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureBox1.TabIndex = 14;
      this.pictureBox1.TabStop = false;
      // 
      // cbFriendSound
      // 
      this.cbFriendSound.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbFriendSound.Location = new System.Drawing.Point(456, 464);
      this.cbFriendSound.Name = "cbFriendSound";
      this.cbFriendSound.Size = new System.Drawing.Size(128, 24);
      this.cbFriendSound.TabIndex = 13;
      this.cbFriendSound.Text = "Friend Sound is OFF";
      this.toolTip1.SetToolTip(this.cbFriendSound, "Overrides setting in Set Keys / Friends for current session only.");
      this.cbFriendSound.CheckedChanged += new System.EventHandler(this.cbFriendSound_CheckedChanged);
      // 
      // pictureBox2
      // 
      this.pictureBox2.Location = new System.Drawing.Point(432, 464);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(24, 24);
      this.pictureBox2.TabIndex = 15;
      this.pictureBox2.TabStop = false;
      // 
      // MainForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CausesValidation = false;
      this.ClientSize = new System.Drawing.Size(754, 495);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.cbFriendSound);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.mainToolbar);
      this.Controls.Add(this.LVTime);
      this.Controls.Add(this.listView1);
      this.Controls.Add(this.checkBox1);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Menu = this.mainMenu1;
      this.MinimizeBox = false;
      this.Name = "MainForm";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "JustInbox - Main Display ";
      this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
      this.EnabledChanged += new System.EventHandler(this.MainForm_EnabledChanged);
      this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
      this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.ResumeLayout(false);

    } //InitializeComponent

    /// <summary>
    /// Windows Forms needs its UI thread in a single-threaded apartment for dialogs and other
    /// COM-based features.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // With initiallyOwned true the creating process owns the mutex at once; if another instance
      // already created it, the ownership request is ignored and this process does not own it.
      s_Mutex = new Mutex(true, "JustInbox_Mutex");

      //'We want the app to start hidden.  This flag determines this.
      GlobalData.ShouldBeHidden = true;

      // A zero timeout makes this a test rather than a wait. The process that created the mutex
      // already owns it and gets true again, while a second copy gets false immediately and only
      // shows the message.
      if (s_Mutex.WaitOne(0, false) == false)
      {
        MessageBox.Show("JustInbox already running");
      }
      else
      {
        // Called before any form exists so the controls built in InitializeComponent pick up
        // visual styles.
        Application.EnableVisualStyles();
        Application.DoEvents();

        // Blocks until the main form closes; the mutex stays held for that whole time.
        Application.Run(new MainForm());

      }
    } //main

    /// <summary>
    /// Inspects every message the window receives for WM_QUERYENDSESSION before the default
    /// processing handles it.
    /// </summary>
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      //'1st param is the window message.  WM_QUERYENDSESSION is sent when the
      //'user is logging off or Windows is shutting down.
      //'If we are shutting down Windows, get out right away!
      if (m.Msg == WM_QUERYENDSESSION)
        {
        // Read in MainForm_Closing, which then saves Stats.dat and exits without asking the user.
        WindowsShutdown = true;
        }

      // 'If we don't do this then the system will never shut down.
      base.WndProc(ref m);
    } //WndProc

    /// <summary>
    /// Keeps the window in one of two states. While ShouldBeHidden is set, minimizing takes it off
    /// the screen so only the tray icon remains. Otherwise any size change puts it back to Normal
    /// at JustInboxSize and brings it to the front.
    /// </summary>
    private void MainForm_SizeChanged(System.Object sender, System.EventArgs e)
    {
      if (GlobalData.ShouldBeHidden == true)
      {
        //'Determine whether the window turned minimized.
        if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
        {
          // DoEvents processes pending window messages here, so the hide takes effect before the
          // handler returns.
          this.Hide();
          Application.DoEvents();
        }
      }
      else
      {
        // TopMost is set, the window shown, then TopMost cleared: this raises the window over
        // other applications without leaving it pinned above them. The same sequence recurs
        // throughout this class.
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.Size = JustInboxSize;
        this.TopMost = true;
        this.Show();
        this.TopMost = false;
        this.mainToolbar.Refresh();

      }
    } //MainForm_SizeChanged

    /// <summary>
    /// The Delete key removes the selected messages from the server, but only in manual mode;
    /// during timer mode the key is ignored and left unhandled. The count returned here is not
    /// added to any statistic.
    /// </summary>
    public void listView1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Delete)
      {
        if (GlobalData.gAutoFlag)
        {
          return;
        }
        else
        {
          DeleteUnwantedMail();
          e.Handled = true;
        }
      }
    }// listView1_KeyDown

    /// <summary>
    /// Opens a preview for each selected row in turn. showLVRow is modal, so with three rows
    /// selected the user closes three dialogs one after another.
    /// </summary>
    private void listView1_DoubleClick(object sender, System.EventArgs e)
    {
      string MsgTxt;
      string caption;
      int col;
      ListViewItem item;

      for (int i = 0; i < listView1.SelectedItems.Count; i++)
      {
        item = listView1.SelectedItems[i];
        item.Checked = false;
        // Column 8 (the hidden Index) rather than the row position picks the message, so a sorted
        // list still previews the right text.
        col = Convert.ToInt32(item.SubItems[8].Text);
        MsgTxt = GlobalData.gMsgText[col];

        StringBuilder sb1 = new StringBuilder();
        sb1.Append("JustInbox - Message Preview - First ");
        // gMsgLines only goes into the caption: with 20 it reads "JustInbox - Message Preview -
        // First 20 Lines".
        sb1.Append(GlobalData.gMsgLines);
        sb1.Append(" Lines");
        caption = sb1.ToString();
        // Records in a global which message is being previewed, before the dialog opens.
        GlobalData.gHeaderIndex = col;
        Application.DoEvents();
        showLVRow(MsgTxt, caption);
      }
    }// listView1_DoubleClick

    /// <summary>
    /// Performs one mail check and refreshes the list and tray icon. It stops early and clears
    /// gAutoFlag, so no timer is re-armed, when no account slot is in use or none is active.
    /// Otherwise it empties the list, calls POP3.GetAccount and fills the list through
    /// UpdateListView. It then picks the tray icon from gAutoFlag, gMsgWaiting, gMsgError and
    /// gMsgOflo. In timer mode it ends by re-arming WaitTimer, whose Tick calls back here, so this
    /// method and WaitTimer_Tick form the timer loop.
    /// </summary>
    public void getListViewData()
    {
      int ix;

      bool anyActFlag = false;

      // An account that is set up (gInUse) is checked separately from one that is active
      // (gActive), so each missing case gets its own message.
      for (ix = 0; ix < GlobalData.gMaxAccount; ix++)
      {
        if (GlobalData.gInUse[ix])
        {
          anyActFlag = true;
        }

      }

      StringBuilder sbAcctInf;
      string caption;
      if (!anyActFlag)
      { // No Accounts have been set up yet
        GlobalData.gAutoFlag = false;
        sbAcctInf = new StringBuilder();
        sbAcctInf.Append("Accounts have not yet been set up.");
        sbAcctInf.Append(GlobalData.CRLF + GlobalData.CRLF);
        sbAcctInf.Append("Select 'Email Account Setup' from the Options menu");

        caption = "JustInbox - Account Set Up";
        // Stop timer in auto mode
        GlobalData.gAutoFlag = false;
        this.Show();
        this.TopMost = true;
        MessageBox.Show(sbAcctInf.ToString(), caption);
        this.TopMost = false;
        return;
      }

      // There are accounts set up
      anyActFlag = false;
      // Second pass over the same slots, this time for gActive; a set-up but inactive account does
      // not count here.
      for (ix = 0; ix < GlobalData.gMaxAccount; ix++)
      {
        if (GlobalData.gActive[ix])
        {
          anyActFlag = true;
        }

      }

      if (!anyActFlag)
      { // No accounts are active
        GlobalData.gAutoFlag = false;
        sbAcctInf = new StringBuilder();
        sbAcctInf.Append("There are no Active Accounts!.");
        sbAcctInf.Append(GlobalData.CRLF + GlobalData.CRLF);
        sbAcctInf.Append("Select 'Status' from the Main Toolbar");

        caption = "JustInbox - No Active Accounts";
        if (!GlobalData.gAutoFlag)
        { // As it is return to normal display
          this.TopMost = true;
          this.Show();
          this.TopMost = false;
          this.mainToolbar.Refresh();
        }
        MessageBox.Show(sbAcctInf.ToString(), caption);
        return;
      } // processing if no active accounts

      // The list is emptied before every check, so the rows shown afterwards are whatever
      // UpdateListView adds for this run.
      listView1.Items.Clear();
      if (GlobalData.gAutoFlag)
      {
        this.Hide();
        this.mainToolbar.Refresh();
      }
      else
      {
        this.TopMost = true;
        this.Show();
        this.TopMost = false;
        this.mainToolbar.Refresh();

      }

      // Icon1 and the "Examining Mail" tip mark a check in progress. One of the four gAutoFlag and
      // gMsgWaiting blocks after UpdateListView always replaces them, since together they cover
      // every combination.
      notifyIcon1.Icon = Icon1;
      notifyIcon1.Text = "Examining Mail";
      LVTime.Text = "";
      Application.DoEvents();
      // A fresh POP3 object for each check; nothing from an earlier run is kept in it.
      POP3 pop3 = new POP3();

      //'Do index clearance here
      GlobalData.gMsgCount = 0;

      if (!GlobalData.gAutoFlag)
      {
        this.mainToolbar.Refresh();
      }

      // The progress flags and timeoutFlag start clear for every run. gProgressCancel is set true
      // elsewhere in this class when the user stops timer mode or restores the window from the
      // tray.
      GlobalData.gProgressCancel = false;
      GlobalData.gProgressStep = false;
      timeoutFlag = false;
      if (!GlobalData.gAutoFlag)
      {
        // In manual mode the window stays on top for the length of GetAccount and drops back right
        // after it.
        this.TopMost = true;
      }

      // Runs the check itself. gMsgCount was zeroed just above, so the amount added to
      // gTotDownloads afterwards counts this run only.
      pop3.GetAccount();
      if (!GlobalData.gAutoFlag)
      {
        this.TopMost = false;
      }

      // Timer checks end with the window hidden again and keep an error streak. gServerErrors
      // grows by one per failed check and returns to 0 after any clean one. With gErrorThreshold
      // 3, failures on three ticks in a row set timeoutFlag, and the timer is then left off at the
      // end of this method. A success on the second tick would restart the count.
      if (GlobalData.gAutoFlag)
      {
        this.Hide();
        //'A timer check that keeps failing stops the timer
        if (GlobalData.gMsgError)
        {
          GlobalData.gServerErrors++;
        }
        else
        {
          GlobalData.gServerErrors = 0;
        }
        timeoutFlag = GlobalData.gServerErrors >= GlobalData.gErrorThreshold;
      }


      // gTotDownloads is restored from Stats.dat at Load, so this total keeps growing across runs
      // of the program.
      GlobalData.gTotDownloads += GlobalData.gMsgCount;
      this.mainToolbar.Refresh();

      // Manual checks report connection trouble in a message box; timer checks only change the
      // tray icon further down.
      if (!GlobalData.gAutoFlag)
      {
        // The two messages differ only on gMsgWaiting: with it set the box says the mailbox could
        // not be reached, without it that there was no connection at all.
        if (GlobalData.gMsgWaiting && GlobalData.gMsgError)
        {
          caption = "JustInbox - Message Problem";
          StringBuilder sbMsg = new StringBuilder();
          sbMsg.Append("Unable to connect to Mailbox.");
          sbMsg.Append(GlobalData.CRLF + GlobalData.CRLF);
          sbMsg.Append("Please check Internet connection & Logon then" + GlobalData.CRLF);
          sbMsg.Append("View Connect Log to see nature of error.");
          MessageBox.Show(sbMsg.ToString(), caption);
        }

        if (!GlobalData.gMsgWaiting && GlobalData.gMsgError)
        {
          caption = "JustInbox - Message Problem";
          StringBuilder sbMsg = new StringBuilder();
          sbMsg.Append("No Connection to Mailbox.");
          sbMsg.Append(GlobalData.CRLF + GlobalData.CRLF);
          sbMsg.Append("Please check Internet connection & Logon then" + GlobalData.CRLF);
          sbMsg.Append("View Connect Log to see nature of error.");
          MessageBox.Show(sbMsg.ToString(), caption);
        }
      }


      UpdateListView();

      if (!GlobalData.gAutoFlag)
      {
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.Size = JustInboxSize;
        this.TopMost = true;
        this.Show();
        this.TopMost = false;
        this.mainToolbar.Refresh();
        this.listView1.Show();
        this.listView1.Focus();

      }

      // The tray state is chosen in order, each later block overwriting the earlier one. First one
      // of the four gAutoFlag and gMsgWaiting combinations always applies. Then a timer-mode error
      // replaces it with Icon5, and finally a message-limit overflow replaces everything with
      // Icon0. For example, a timer check with messages waiting and an error ends on Icon5.
      if (GlobalData.gAutoFlag && GlobalData.gMsgWaiting)
      {
        notifyIcon1.Icon = Icon4;
        notifyIcon1.Text = "JustInbox Timer Mode - Messages Waiting = " + GlobalData.gMsgCount.ToString();
      }
      if (GlobalData.gAutoFlag && !GlobalData.gMsgWaiting)
      {
        notifyIcon1.Icon = Icon2;
        notifyIcon1.Text = "JustInbox - No Messages Waiting";
      }
      if (!GlobalData.gAutoFlag && !GlobalData.gMsgWaiting)
      {
        notifyIcon1.Icon = Icon0;
        notifyIcon1.Text = "JustInbox - No Messages Waiting";
      }
      if (!GlobalData.gAutoFlag && GlobalData.gMsgWaiting)
      {
        notifyIcon1.Icon = Icon3;
        notifyIcon1.Text = "JustInbox - Messages Waiting = " + GlobalData.gMsgCount.ToString();
      }

      // Show an Icon with exclamation mark
      if (GlobalData.gAutoFlag && GlobalData.gMsgError)
      {
        notifyIcon1.Icon = Icon5;
        notifyIcon1.Text = "JustInbox - Internet Timeout error - View Log";
      }

      //'Message Oflo alert
      if (GlobalData.gMsgOflo)
      {
        // Reaching the message limit switches timer mode off, so the re-arm step at the end is
        // skipped. The window is brought up so the user can delete messages first.
        GlobalData.gAutoFlag = false;
        StringBuilder sbCaption = new StringBuilder();
        StringBuilder sbOflo = new StringBuilder();

        sbCaption.Append("JustInbox - Checked " + GlobalData.gMsgCount.ToString());
        sbCaption.Append(" messages");
        sbOflo.Append("Preset message limit has been reached.  Delete unwanted messages," + GlobalData.CRLF);
        sbOflo.Append("then repeat download to examine more mail.");
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.Size = JustInboxSize;
        this.TopMost = true;
        this.Show();
        this.TopMost = false;
        this.mainToolbar.Refresh();
        this.listView1.Show();
        this.listView1.Focus();
        MessageBox.Show(sbOflo.ToString(), sbCaption.ToString());
        // The tip set after the overflow box closes tells a user who only sees the tray why timer
        // checks have stopped.
        notifyIcon1.Text = "JustInbox - Timer Mode stopped - Message Limit Reached.";
        notifyIcon1.Icon = Icon0;

      }

      MmenuItem2.Enabled = true;


      //'Autodelete feature
      if (GlobalData.gAutoDelete)
      {
        // Runs DeleteUnwantedMail on the rows currently selected. With none selected it returns 0
        // without any prompt, because gAutoDelete suppresses the prompts.
        int TotAutoDel = DeleteUnwantedMail();
        GlobalData.gTotDelAuto += TotAutoDel;
      }

      // Everything from here to the end runs only in timer mode.
      if (GlobalData.gAutoFlag)
      {
        // Once set here, gSuspendPopup stays set for later checks; in this class only starting
        // timer mode from the Timer button or at Load clears it again.
        if (!GlobalData.gShowFriendPopup)
        {
          GlobalData.gSuspendPopup = true;
        }
        // gFriendFound is cleared again after this block whether or not the popup appeared, so
        // each check reports friends afresh.
        if (GlobalData.gFriendFound && GlobalData.gAutoFlag && !GlobalData.gSuspendPopup)
        {
          GlobalData.gFriendFound = false; //' Only set if set to visible
          GlobalData.gDeskTopSize = Screen.PrimaryScreen.WorkingArea;
          PopupFriend PF;
          PF = new PopupFriend();

          int xPos, yPos;
          // Places the popup in the bottom-right corner of the primary screen's working area with
          // a 3-pixel margin. On a 1920 by 1040 working area with a 300 by 120 panel, the point is
          // (1617, 917).
          xPos = GlobalData.gDeskTopSize.Width - PF.panelPopup.Width - 3;
          yPos = GlobalData.gDeskTopSize.Height - PF.panelPopup.Height - 3;

          PF.Location = new System.Drawing.Point(xPos, yPos);
          if (!GlobalData.gAutoFlag)
          {
            this.TopMost = true;
          }

          DialogResult dr = PF.ShowDialog();
          this.TopMost = false;
          // DialogResult.Yes from PopupFriend is the stop button. It leaves timer mode as the tray
          // Stop Timer item does, so the re-arm test below sees gAutoFlag false.
          if (dr == DialogResult.Yes)
          { // so STOP Action button Pressed

            this.TopMost = true;
            GlobalData.gAutoFlag = false;
            GlobalData.gProgressCancel = true;
            this.Show();
            this.mainToolbar.Enabled = true;
            notifyIcon1.Text = "JustInbox";
            ContextManual();
            this.mainToolbar.Refresh();
            this.TopMost = false;
            Application.DoEvents();
          }
        }
        GlobalData.gFriendFound = false;
        // The timer is switched off first. It is re-enabled only while timer mode is still on and
        // the error streak has not hit the threshold; any other case ends the loop here.
        WaitTimer.Enabled = false;
        if (!timeoutFlag && GlobalData.gAutoFlag)
        {
          // Interval is in milliseconds, so a gTimerWait of 60000 checks again one minute after
          // this check finished; Windows Forms rejects values below 1.
          WaitTimer.Interval = GlobalData.gTimerWait;
          WaitTimer.Enabled = true;
        }
      }
    }// getListViewData


    /// <summary>
    /// Sorts the list by the clicked column, reversing the direction when the same column is
    /// clicked again.
    /// </summary>
    private void listView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
    {

      // Determine if clicked column is already the column that is being sorted.
      switch (e.Column)
      {
        // gSortTypeNumber is set in GlobalData before Sort runs. Size K and the hidden Index are
        // flagged numeric, and every other sortable column is text.
        case 4:
        case 8: // size of email, index
          GlobalData.gSortTypeNumber = true;
          break;
        // Clicks on Status, Item and Date Sent return without sorting and leave the current sort
        // column and order unchanged.
        case 0:
        case 1:
        case 7:
          return;
        default:
          GlobalData.gSortTypeNumber = false;
          break;
      }

      // Clicking From twice gives ascending, then descending; clicking Subject after that starts
      // again at ascending.
      if (e.Column == lvwColumnSorter.SortColumn)
      {
        // Reverse the current sort direction for this column.
        if (lvwColumnSorter.Order == SortOrder.Ascending)
        {
          lvwColumnSorter.Order = SortOrder.Descending;
        }
        else
        {
          lvwColumnSorter.Order = SortOrder.Ascending;
        }
      }
      else
      {
        // Set the column number that is to be sorted; default to ascending.
        lvwColumnSorter.SortColumn = e.Column;
        lvwColumnSorter.Order = SortOrder.Ascending;
      }

      // Perform the sort with these new sort options.
      listView1.Sort();
    }

    /// <summary>
    /// Deletes the selected rows from their servers and returns how many messages were removed.
    /// Rows are grouped by the hidden account column. For each active account that has any, it
    /// opens a socket, reads the greeting, calls POP3.StartTls, logs in with USER and PASS, sends
    /// one DELE per row and ends with QUIT. Each step is written to a log string passed to
    /// Log.UpdateLog at the end. Manual calls ask for confirmation and show DelForm progress; with
    /// gAutoDelete set the method stays silent. It finishes by hiding the window and calling
    /// getListViewData for a fresh list.
    /// </summary>
    public Int32 DeleteUnwantedMail()
    {

      deletes = 0;
      StringBuilder sbLog = new StringBuilder();
      string crlf = "\r\n";
      //'Set up the progress bar of the Delete Window
      DelForm.dProgress.Maximum = 100;
      DelForm.dProgress.Minimum = 0;
      // sIndices counts selected rows over all accounts; the per-account count is selectedItems
      // further down.
      int sIndices = listView1.SelectedItems.Count;

      StringBuilder sb3 = new StringBuilder();

      // With nothing selected it returns 0 and writes no log; only a manual, non-autodelete call
      // tells the user.
      if (sIndices == 0)
      {
        if (!GlobalData.gAutoDelete)
        {
          if (!GlobalData.gAutoFlag)
          {
            //'Nothing selected so prompt "Nothing to do"
            MessageBox.Show("No Messages selected to Delete!", "JustInbox");
          }
        }
        return 0;
      } //' Need none selected

      // The prompt and the opening log lines exist only for manual, non-autodelete calls;
      // automatic runs log from the first account header on.
      if (!GlobalData.gAutoDelete)
      {
        if (!GlobalData.gAutoFlag)
        {
          string sel;
          string plural;
          DialogResult result;
          // Only the wording changes with the count: 1 gives "1 message", 4 gives "4 messages".
          // Cancel returns 0 before any connection is made.
          if (sIndices == 1)
          {
            sel = sIndices.ToString();
            plural = " message ";
          }
          else
          {
            sel = sIndices.ToString();
            plural = " messages ";
          }
          sb3.Append("You have selected " + sel + plural + " for deletion." + crlf + crlf);
          sb3.Append("This will remove the " + plural + " permanently" + crlf);
          sb3.Append("from the server.");
          result = MessageBox.Show(sb3.ToString(), "JustInbox  -  Deleting", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation); //'Do the deletions
          if (result == DialogResult.Cancel)
          {
            return 0;
          }
          sbLog.Append(crlf + "Starting Deletions " + DateTime.Now + crlf);
          sbLog.Append("Deleting " + sel + plural + crlf);
        }
      }
      //'Do the deletions 

      string[] SvrMsgNo = new string[GlobalData.gMaxMessages]; //'Same as MsgNo but delete order not displayed order
      // Both arrays are refilled from index 0 for each account, up to gMaxMessages entries; the
      // DELE loop stops at Tot2Del, so only this account's entries are read.
      string[] MsgNo = new string[GlobalData.gMaxMessages]; //'Contains the actual message number TO ESTABLISH UIDL
      // One 8192-byte buffer serves every reply. Each reply is decoded only up to bytesRec, so
      // bytes left from a longer earlier reply are ignored.
      byte[] Buffer = new byte[8192];

      // SelectedIndices gives positions in the list's current order, which is why the hidden
      // columns, not the position, identify the account and the message.
      ListView.SelectedIndexCollection ItemsSelected = listView1.SelectedIndices;

      if (!GlobalData.gAutoDelete)
      {
        DelForm.Show();
        // Done stays disabled until the deletions end, on either the normal path or the
        // refused-DELE path.
        DelForm.dDone.Enabled = false; // Locked until end of deletions
        Application.DoEvents();
      }

      //'This for loop sets up multiple account access to delete accounts which are SELECTED
      for (int AcctCounter = 0; AcctCounter < GlobalData.gMaxAccount; AcctCounter++)
      {
        // Inactive accounts are skipped even if rows of theirs are selected, so those messages
        // stay on the server.
        if (GlobalData.gActive[AcctCounter] == true)
        { //'Account is Active
          int selectedItems = 0;
          string EmailAccount = GlobalData.gAccount[AcctCounter];
          string EmailServer = GlobalData.gServer[AcctCounter];
          string PasswordGiven = GlobalData.gPassword[AcctCounter];
          int Port = GlobalData.gPort[AcctCounter];
          if (!GlobalData.gAutoDelete)
          {
            DelForm.dAccountName.Text = EmailServer;
            Application.DoEvents();
          }

          // Every active account gets a header line in the log, even one with no rows selected.
          sbLog.Append(crlf + "---XX  " + EmailServer + crlf);

          //'build SvrMsgNo Array - these are the items to be deleted
          foreach (int i in ItemsSelected)
          {
            //'i is the selected index in the listview.
            //'listView1.Items[i].SubItems[9].Text is the account number
            string AcntNo = listView1.Items[i].SubItems[9].Text;
            //'We don't want to delete messages for an account we haven't selected.
            bool flagActGood = AcntNo.Equals(AcctCounter.ToString());
            // A row belongs to this account when its AcntNo text equals the loop counter as a
            // string: a row showing "1" is taken only on the pass where AcctCounter is 1.
            if (flagActGood)
            {
              SvrMsgNo[selectedItems] = AcntNo;
              // The Item column text is sent unchanged as the DELE argument, so it has to be the
              // message's number on the server for this session.
              MsgNo[selectedItems] = listView1.Items[i].SubItems[1].Text;
              //'The row's Index column names its message; rows may have been sorted.
              int m = Convert.ToInt32(listView1.Items[i].SubItems[8].Text);
              // m comes from the hidden Index column and is used only to copy sender, subject,
              // size and date into the log.
              string sacc = GlobalData.gMsgAccount[m];
              string sfrom = GlobalData.gMsgFrom[m];
              string subj = GlobalData.gMsgSubject[m];
              string ssize = GlobalData.gMsgSize[m];
              string sdate = GlobalData.gMsgDate[m];
              sbLog.Append(crlf + "Item to Delete: Account = " + sacc + crlf);
              sbLog.Append("Sender: " + sfrom + crlf);
              sbLog.Append("Subject: " + subj + "  ");
              sbLog.Append("Size: " + ssize + "K" + crlf);
              sbLog.Append("Date Sent: " + sdate + crlf + crlf);
              selectedItems = selectedItems + 1;
              Application.DoEvents();
            }
          }
          // Tot2Del is the number of rows taken for this account; an account with 0 opens no
          // connection.
          int Tot2Del = selectedItems;

          {
            if (Tot2Del != 0)
            {
              DelForm.MsgTotal.Text = Tot2Del.ToString();
              //'Have password and number to delete for this EmailServer
              //'Establish a socket connection with the EmailServer
              //'Open the connection
              try
              {
                // A failed name lookup logs the server and moves on to the next account; nothing
                // is deleted there.
                ipHostInfo = Dns.Resolve(EmailServer);
              }
              catch (System.Net.Sockets.SocketException)
              {
                sbLog.Append("No Network response " + EmailServer);
                sbLog.Append(" " + DateTime.Now);
                sbLog.Append(crlf);

                continue; //'Next EmailServer
              }

              try
              {
                // Only the first resolved address is tried, on the port stored for the account.
                ipAddress = ipHostInfo.AddressList[0];
                remoteEP = new IPEndPoint(ipAddress, Port);
                sbLog.Append("DNS response " + remoteEP.Address.ToString());
                sbLog.Append(" " + DateTime.Now);
                sbLog.Append(crlf);
              }
              catch (System.NullReferenceException)
              {
                sbLog.Append("Connect attempt failed " + EmailServer);
                sbLog.Append(" " + DateTime.Now);
                sbLog.Append(crlf);

              }


              try
              {
                // A new IPv4 TCP socket for each account. socketTCP and the reply fields are
                // shared members, overwritten for each account in turn.
                socketTCP = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socketTCP.Connect(remoteEP);


                //'read the response to connection
                bytesRec = socketTCP.Receive(Buffer);
                response = Encoding.ASCII.GetString(Buffer, 0, bytesRec);

                // Every reply is judged by its first three characters. A reply shorter than that
                // makes Substring throw, and the general catch below logs it.
                if (response.Substring(0, 3) != "+OK")
                {
                  sbLog.Append("Initial connect attempt failed " + EmailServer);
                  sbLog.Append(" " + DateTime.Now);
                  sbLog.Append(crlf + crlf);

                  // A bad greeting closes the socket without sending any command and goes on to
                  // the next account.
                  socketTCP.Shutdown(SocketShutdown.Both);
                  socketTCP.Close();
                  continue; //'Next EmailServer
                }

                //'The password goes over TLS where the server offers it
                SslStream tls = POP3.StartTls(socketTCP, EmailServer);
                //'Send USER command
                textLine = "USER " + EmailAccount + "\r\n";
                byte[] dataBuffer = Encoding.ASCII.GetBytes(textLine);
                // From here on every command goes through POP3.Send and POP3.Receive with both the
                // socket and the tls value that StartTls returned.
                bytesSent = POP3.Send(socketTCP, tls, dataBuffer);

                //'await response
                bytesRec = POP3.Receive(socketTCP, tls, Buffer, Buffer.Length);
                response = Encoding.ASCII.GetString(Buffer, 0, bytesRec);


                // A rejected USER closes the socket without QUIT and goes on to the next account.
                if (response.Substring(0, 3) != "+OK")
                {
                  sbLog.Append("Login attempt failed (User stage) " + EmailServer);
                  sbLog.Append(" " + DateTime.Now);
                  sbLog.Append(crlf + crlf);
                  socketTCP.Shutdown(SocketShutdown.Both);
                  socketTCP.Close();
                  continue; //'Try next EmailServer
                }
                //'Send PASS command
                textLine = "PASS " + PasswordGiven + crlf;
                dataBuffer = Encoding.ASCII.GetBytes(textLine);
                bytesSent = POP3.Send(socketTCP, tls, dataBuffer);


                //'await response
                bytesRec = POP3.Receive(socketTCP, tls, Buffer, Buffer.Length);
                response = Encoding.ASCII.GetString(Buffer, 0, bytesRec);


                // After a rejected PASS the session is ended with QUIT before the socket is
                // closed; that reply is read but not checked.
                if (response.Substring(0, 3) != "+OK")
                {
                  string quit = "QUIT" + crlf;
                  dataBuffer = Encoding.ASCII.GetBytes(quit);
                  bytesSent = POP3.Send(socketTCP, tls, dataBuffer);


                  //'await response
                  bytesRec = POP3.Receive(socketTCP, tls, Buffer, Buffer.Length);
                  response = Encoding.ASCII.GetString(Buffer, 0, bytesRec);
                  sbLog.Append("Login Failed (Password stage) " + EmailServer);
                  sbLog.Append(" " + DateTime.Now);
                  sbLog.Append(crlf + crlf);
                  socketTCP.Shutdown(SocketShutdown.Both);
                  socketTCP.Close();
                  continue; //'Try next EmailServer
                }

                
                sbLog.Append("Login OK " + EmailServer);
                sbLog.Append(" " + DateTime.Now + crlf);
                sbLog.Append("Deletion session completed");
                sbLog.Append(crlf);
                // We have login ok, now do deletions
                // Selected mail items have Delete messages sent to the server
                for (int ix = 0; ix < Tot2Del; ix++)
                {

                  if (!GlobalData.gAutoDelete)
                  {
                    DelForm.dMsgNo.Text = ix.ToString();
                    // Integer percentage before each DELE: with Tot2Del 4 the bar shows 0, 25, 50
                    // and 75, and the label shows the zero-based position 0 to 3.
                    DelForm.dProgress.Value = (ix * 100) / Tot2Del;
                    Application.DoEvents();
                  }
                  //'Delete the message
                  textLine = "DELE " + MsgNo[ix] + crlf;
                  dataBuffer = Encoding.ASCII.GetBytes(textLine);
                  bytesSent = POP3.Send(socketTCP, tls, dataBuffer);


                  //'await response
                  bytesRec = POP3.Receive(socketTCP, tls, Buffer, 1024);
                  // DELE replies are read into at most the first 1024 bytes of the buffer.
                  response = Encoding.ASCII.GetString(Buffer, 0, bytesRec);


                  // A refused DELE ends the whole method. It sends QUIT, closes the socket, logs
                  // the message number, hides DelForm, saves the log and returns 0 without
                  // visiting later accounts or reloading the list.
                  if (response.Substring(0, 3) != "+OK")
                  {
                    // Under POP3, QUIT ends the session normally, so messages already marked with
                    // DELE earlier in this session are still removed by the server.
                    textLine = "QUIT" + crlf;
                    dataBuffer = Encoding.ASCII.GetBytes(textLine);
                    bytesSent = POP3.Send(socketTCP, tls, dataBuffer);


                    //'await response
                    bytesRec = POP3.Receive(socketTCP, tls, Buffer, Buffer.Length);

                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    sbLog.Append("Failed to DELE Msg No: " + MsgNo[ix] + crlf);
                    sbLog.Append("Deletion Session aborted at: " + crlf);
                    sbLog.Append(" " + DateTime.Now);
                    sbLog.Append(crlf + crlf);
                    if (!GlobalData.gAutoDelete)
                    {
                      DelForm.dDone.Enabled = true;
                      DelForm.MsgTotal.Text = "";
                      DelForm.dMsgNo.Text = "";
                      DelForm.Hide();
                    }
                    new Log().UpdateLog(sbLog.ToString(), "Deleting");
                    return 0;
                  }
                }

                //'Finish off..sessions etc
                {
                  //'Close the session
                  string quit = "QUIT" + crlf;

                  dataBuffer = Encoding.ASCII.GetBytes(quit);

                  // QUIT is what makes the server actually remove the messages marked with DELE;
                  // closing the socket without it leaves them in the mailbox.
                  bytesSent = POP3.Send(socketTCP, tls, dataBuffer);


                  //'await response
                  bytesRec = POP3.Receive(socketTCP, tls, Buffer, Buffer.Length);
                  response = Encoding.ASCII.GetString(Buffer, 0, bytesRec);

                  socketTCP.Shutdown(SocketShutdown.Both);
                  socketTCP.Close();
                  sbLog.Append("Closed Account No: " + EmailAccount + "@" + EmailServer);
                  sbLog.Append(" " + DateTime.Now);
                  sbLog.Append(crlf + crlf);

                  // Only accounts that reach this point add to the total returned.
                  deletes += Tot2Del;
                }
              }
              catch (System.Net.Sockets.SocketException)
              {
                // Socket errors on connect, send or receive land here. The account is logged and,
                // in manual mode, reported in a message box, and the loop goes on to the next
                // account.
                socketTCP.Close();
                String ErrID = "No Response from Server " + EmailAccount + "@" + EmailServer;
                sbLog.Append(ErrID);
                sbLog.Append(" " + DateTime.Now);
                sbLog.Append(crlf);
                if (!GlobalData.gAutoFlag)
                {
                  MessageBox.Show(ErrID, "JustInbox");
                }
              }

              catch (Exception eix)
              {
                // Any other exception, such as a short reply failing the "+OK" test, is logged
                // with its full text, and the loop continues.
                socketTCP.Close();
                String ErrID = "Exception " + EmailAccount + "@" + EmailServer;
                sbLog.Append(ErrID + eix.ToString());
                sbLog.Append(" " + DateTime.Now);
                sbLog.Append(crlf);
                if (!GlobalData.gAutoFlag)
                {
                  MessageBox.Show(ErrID, "JustInbox");
                }
              }


            } //'Account No 
          }
        } //'outer if -- Check for account active
      }//for loop - do next account
      //'No longer available for deletion
      sbLog.Append("Deletions Processed");
      sbLog.Append(" " + DateTime.Now);
      sbLog.Append(crlf + crlf);
      // DelForm is reset and hidden only when it was shown, that is, in non-autodelete runs.
      if (!GlobalData.gAutoDelete)
      {
        DelForm.dDone.Enabled = true; // Deletions complete
        DelForm.MsgTotal.Text = "";
        DelForm.dMsgNo.Text = "";
        DelForm.Hide();
      }
      // The log for the whole run goes to Log.UpdateLog once, with "Deleting" as the second
      // argument.
      new Log().UpdateLog(sbLog.ToString(), "Deleting");

      if (GlobalData.gAutoDelete)
      {
        GlobalData.gTotDelAuto += deletes;
      }
      this.Hide();
      this.mainToolbar.Refresh();
      // POP3 numbers messages per session, so after deletions the remaining messages may carry new
      // numbers. The list is reloaded so that Item values used by a later delete are current.
      getListViewData(); //'Get a fresh set of mail items

      return deletes;

    }// DeleteUnwantedMail

    /// <summary>
    /// Tray Open item: restores the window at JustInboxSize, sets the tray menu for manual use and
    /// leaves timer mode by clearing gAutoFlag.
    /// </summary>
    private void CmenuItem6_Click(object sender, System.EventArgs e)
    {
      this.TopMost = true;
      this.WindowState = System.Windows.Forms.FormWindowState.Normal;
      this.Size = JustInboxSize;
      this.Show();
      ContextManual();
      this.mainToolbar.Refresh();

      //'We want this to be relative to the size of the screen!
      if (!GlobalData.gMainFormSizeFlag)
      {
        // The first call stores the form's current size, and gMainFormSizeFlag prevents a second
        // capture; every later call forces that stored size back.
        JustInboxSize = this.Size;
        GlobalData.gMainFormSizeFlag = true;
      }
      else
      {
        this.Size = JustInboxSize; //'Being over written by windows.
      }

      this.TopMost = false;

      notifyIcon1.Text = "JustInbox";
      Application.DoEvents();
      GlobalData.gAutoFlag = false;
      Application.DoEvents();

    } // CmenuItem6_Click

    /// <summary>
    /// Startup: tests the trial state and finds the settings folder. It builds the tray icons and
    /// reads the options, friends, foes, actions, event log and statistics files when present. It
    /// replaces the toolbar images from embedded resources and copies every account and the SMTP
    /// settings into GlobalData. Depending on gStartupAuto it then either starts timer mode with a
    /// first check or shows the window.
    /// </summary>
    private void MainForm_Load(object sender, System.EventArgs e)
    {

      //'Set up for a 28 Day Trial
      if (JustInbox.setup.CheckEmail() == 42)
      {
        // When setup.CheckEmail returns 42 the TrialEnd dialog is shown and the value tested
        // again; only a second 42 closes the program. The same two-step test guards several menu
        // and toolbar actions below.
        TrialEnd TE = new TrialEnd();
        TE.ShowDialog();
        if (JustInbox.setup.CheckEmail() == 42)
        {
          //'Mono reads the handle of a minimized form after Load, and Exit has disposed it
          this.WindowState = System.Windows.Forms.FormWindowState.Normal;
          Application.Exit();
          return;
        }
      }

      StringBuilder sbPath = new StringBuilder(2048);
      // Every file this class reads or writes lives in the folder stored in gOptionsPath, so this
      // must run before any of them.
      setup.CreateAppPath(sbPath);
      GlobalData.gOptionsPath = sbPath.ToString();

      // GetHicon turns each 16 by 16 tray image into an icon handle, so it can be assigned
      // directly to notifyIcon1.Icon.
      Icon0 = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.TrayIcons.Images[0]).GetHicon());
      Icon1 = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.TrayIcons.Images[1]).GetHicon());
      Icon2 = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.TrayIcons.Images[2]).GetHicon());
      Icon3 = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.TrayIcons.Images[3]).GetHicon());
      Icon4 = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.TrayIcons.Images[4]).GetHicon());
      Icon5 = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.TrayIcons.Images[5]).GetHicon());

      Util util = new Util();
      string OptionsPath = GlobalData.gOptionsPath + "\\OptionsFile.dat";
      // A missing options file, or one that GetOptions reports as -1, is replaced by defaults
      // written back to the same path, so the next start finds a readable file.
      bool fileExists = File.Exists(OptionsPath);
      if (!fileExists)
      {
        util.GetDefaults();
        util.PutOptions(OptionsPath);
      }
      else
      {
        int readOptions = util.GetOptions(OptionsPath);
        if (readOptions == -1)
        {
          util.GetDefaults();
          util.PutOptions(OptionsPath);
        }
      }
      //'Test for FriendsVars.dat and load up if present
      OptionsPath = GlobalData.gOptionsPath + "\\FriendsVars.dat";
      fileExists = File.Exists(OptionsPath);
      if (fileExists)
      {
        // BinaryFormatter values come back in exactly the order they were written, one Deserialize
        // per value. Adding or reordering a value means changing the writer and this reader
        // together, or the casts fail.
        IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        Stream streamRead = new FileStream(OptionsPath,
        FileMode.Open, FileAccess.Read, FileShare.Read);
        //'Deserialize the values from the file and 
        //'assign them to the friend settings.
        FrnSer.fFriendsInUse = (int)formatter.Deserialize(streamRead);
        FrnSer.fFriendsIcon = (int)formatter.Deserialize(streamRead);
        FrnSer.fFriendsTextColor = (Color)formatter.Deserialize(streamRead);
        FrnSer.fFriends = (string[])formatter.Deserialize(streamRead);
        FrnSer.fFriendsSound = (bool)formatter.Deserialize(streamRead);
        // An empty stored sound path falls back to gDummySoundPath instead of being kept as an
        // empty string.
        string FriendsSoundFile = (string)formatter.Deserialize(streamRead);
        //'Handle null refs with Dummy wave file
        if (FriendsSoundFile != "")
        {
          FrnSer.fFriendsSoundPath = FriendsSoundFile;
        }
        else
        {
          FrnSer.fFriendsSoundPath = GlobalData.gDummySoundPath;
        }

        FrnSer.fShowFriendPopup = (bool)formatter.Deserialize(streamRead);
        streamRead.Close();

        //'Load global vars
        GlobalData.gFriendsInUse = FrnSer.fFriendsInUse;
        GlobalData.gFriendsIcon = FrnSer.fFriendsIcon;
        GlobalData.gFriendsTextColor = FrnSer.fFriendsTextColor;
        GlobalData.gFriends = FrnSer.fFriends;
        GlobalData.gFriendsSound = FrnSer.fFriendsSound;
        GlobalData.gFriendSoundPath = FrnSer.fFriendsSoundPath;
        GlobalData.gShowFriendPopup = FrnSer.fShowFriendPopup;
      }

      //'Test for FoesVars.dat and load up if present
      OptionsPath = GlobalData.gOptionsPath + "\\FoesVars.dat";
      fileExists = File.Exists(OptionsPath);
      if (fileExists)
      {
        IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        Stream streamRead = new FileStream(OptionsPath,
        FileMode.Open, FileAccess.Read, FileShare.Read);
        //'Deserialize the values from the file and 
        //'assign them to the foe settings.
        FoeSer.fFoesInUse = (int)formatter.Deserialize(streamRead);
        FoeSer.fFoesIcon = (int)formatter.Deserialize(streamRead);
        FoeSer.fFoesTextColor = (Color)formatter.Deserialize(streamRead);
        FoeSer.fFoes = (string[])formatter.Deserialize(streamRead);
        FoeSer.fFoesSelectFlag = (bool[])formatter.Deserialize(streamRead);
        streamRead.Close();

        //'Load global vars
        GlobalData.gFoesInUse = FoeSer.fFoesInUse;
        GlobalData.gFoesIcon = FoeSer.fFoesIcon;
        GlobalData.gFoesTextColor = FoeSer.fFoesTextColor;
        GlobalData.gFoes = FoeSer.fFoes;
        GlobalData.gFoesSelectFlag = FoeSer.fFoesSelectFlag;
        // gExistingFoes is set only when this file exists; without it the flag keeps whatever
        // value it already had.
        GlobalData.gExistingFoes = true;

      }

      //'Test for ActionVars.dat and load up if present
      OptionsPath = GlobalData.gOptionsPath + "\\ActionVars.dat";
      fileExists = File.Exists(OptionsPath);
      if (fileExists)
      {
        IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        Stream streamRead = new FileStream(OptionsPath,
        FileMode.Open, FileAccess.Read, FileShare.Read);
        //'Deserialize the values from the file and 
        //'assign them to the action settings.
        ActionSer.aActionActive = (bool[])formatter.Deserialize(streamRead);
        ActionSer.aActionIcon = (int)formatter.Deserialize(streamRead);
        ActionSer.aActionKey = (string[])formatter.Deserialize(streamRead);
        ActionSer.aActionMail = (string[])formatter.Deserialize(streamRead);
        ActionSer.aNotifyMail = (string[])formatter.Deserialize(streamRead);
        ActionSer.aActionName = (string[])formatter.Deserialize(streamRead);
        ActionSer.aActionRun = (string[])formatter.Deserialize(streamRead);
        ActionSer.aActionType = (int[])formatter.Deserialize(streamRead);
        ActionSer.aActionsInUse = (int)formatter.Deserialize(streamRead);
        ActionSer.aActionTextColor = (Color)formatter.Deserialize(streamRead);
        streamRead.Close();

        //'Load globals here
        GlobalData.gActionActive = ActionSer.aActionActive;
        GlobalData.gActionIcon = ActionSer.aActionIcon;
        GlobalData.gActionKey = ActionSer.aActionKey;
        GlobalData.gActionMail = ActionSer.aActionMail;
        GlobalData.gNotifyMail = ActionSer.aNotifyMail;
        GlobalData.gActionName = ActionSer.aActionName;
        GlobalData.gActionRun = ActionSer.aActionRun;
        GlobalData.gActionType = ActionSer.aActionType;
        GlobalData.gActionsInUse = ActionSer.aActionsInUse;
        GlobalData.gActionTextColor = ActionSer.aActionTextColor;

      }

      //'Test for EventLog.dat and load up if present
      OptionsPath = GlobalData.gOptionsPath + "\\EventLog.dat";
      fileExists = File.Exists(OptionsPath);


      if (fileExists)
      {
        IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        Stream streamRead = new FileStream(OptionsPath,
        FileMode.Open, FileAccess.Read, FileShare.Read);
        //'Deserialize the log text from the file.
        LogBuffer.Log = (string)formatter.Deserialize(streamRead);
        // After closing, the restored text becomes the starting content of Log.EventLog, so
        // earlier entries stay visible.
        streamRead.Close();
        // Load up Log.Eventlog with previous content
        Log.EventLog = LogBuffer.Log;
      }

      OptionsPath = GlobalData.gOptionsPath + "\\Stats.dat";
      fileExists = File.Exists(OptionsPath);
      if (fileExists)
      {
        IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        Stream streamRead = new FileStream(OptionsPath,
        FileMode.Open, FileAccess.Read, FileShare.Read);
        //'Deserialize the statistics from the file.

        StatBuffer statbuf = new StatBuffer();
        // Read order matches the write order in MainForm_Closing: downloads, manual deletes,
        // automatic deletes, deleted items, foe hits, then the AutoDelete and Friend Sound flags.
        statbuf.bTotDownloads = (int)formatter.Deserialize(streamRead);
        statbuf.bTotDelMan = (int)formatter.Deserialize(streamRead);
        statbuf.bTotDelAuto = (int)formatter.Deserialize(streamRead);
        statbuf.bTotDelItems = (int)formatter.Deserialize(streamRead);
        statbuf.bFoeHits = (int[])formatter.Deserialize(streamRead);
        statbuf.bAutoDelete = (bool)formatter.Deserialize(streamRead);
        statbuf.bFriendSound = (bool)formatter.Deserialize(streamRead);

        streamRead.Close();

        GlobalData.gTotDownloads = statbuf.bTotDownloads;
        GlobalData.gTotDelMan = statbuf.bTotDelMan;
        GlobalData.gTotDelAuto = statbuf.bTotDelAuto;
        GlobalData.gTotDelItems = statbuf.bTotDelItems;
        GlobalData.gFoeHits = statbuf.bFoeHits;
        // Stats.dat is read after FriendsVars.dat, so its Friend Sound flag replaces the one from
        // the friends file when both exist.
        GlobalData.gAutoDelete = statbuf.bAutoDelete;
        GlobalData.gFriendsSound = statbuf.bFriendSound;

            } //Stats.dat

      // The tray menu is set for timer or manual use before the window is shown or hidden further
      // down.
      if (GlobalData.gStartupAuto)
      {
        ContextAuto();
      }
      else
      {
        ContextManual();
      }
      //'Prep toolbar

      System.IO.Stream strmCheck;
      System.Drawing.Bitmap imgCheck;

      System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
      // Resource names join the default namespace, folder and file name. GetManifestResourceStream
      // returns null for a name that does not match, and the Bitmap constructor then throws.
      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.check_now.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      // Slot numbers must match the ImageIndex set on each button in InitializeComponent: 0 Check,
      // 1 Delete, 2 Accounts, 3 Status, 4 Options, 5 Exit, 6 Timer, 7 Help, 8 About, 9 View Log,
      // 10 Hide, 11 Set Keys.
      ButtonImages.Images[0] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.delete_email.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[1] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.email_account_setup.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[2] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.view_account_status.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[3] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.set_run_options.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[4] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.exit-blue.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[5] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.clock.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[6] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.help_pink.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[7] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.about.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[8] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.log.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[9] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.hide.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[10] = imgCheck;

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.toolbar.key.png");
      imgCheck = new System.Drawing.Bitmap(strmCheck);
      ButtonImages.Images[11] = imgCheck;

      // These four bitmaps are kept in GlobalData and swapped into pictureBox1 and pictureBox2 by
      // the two checkbox handlers.
      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.auto_delete_on.png");
      GlobalData.image_on = new System.Drawing.Bitmap(strmCheck);

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.auto_delete_off.png");
      GlobalData.image_off = new System.Drawing.Bitmap(strmCheck);

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.friend_sound_on.png");
      GlobalData.friend_sound_on = new System.Drawing.Bitmap(strmCheck);

      strmCheck = myAssembly.GetManifestResourceStream("JustInbox.friend_sound_off.png");
      GlobalData.friend_sound_off = new System.Drawing.Bitmap(strmCheck);
      //'End of loading toolbar buttons        


      //'Restore states of Auto Delete
      if (GlobalData.gAutoDelete)
      {
        // Setting Checked raises checkBox1_CheckedChanged when the value changes, which also
        // updates GlobalData.gAutoDelete and the tooltip.
        checkBox1.Checked = true;
        checkBox1.Text = "Auto Delete is ON";
        pictureBox1.Image = GlobalData.image_on;
      }
      else
      {
        checkBox1.Checked = false;
        checkBox1.Text = "Auto Delete is OFF";
        pictureBox1.Image = GlobalData.image_off;
      }

      int i;
      StringBuilder sb = new StringBuilder(64);
      // Copies every account slot from setup into the GlobalData arrays, from 0 up to gMaxAccount
      // minus 1, whether or not the slot is in use.
      for (i = 0; i < GlobalData.gMaxAccount; i++)
      {
        setup.GetTitle(i, sb);
        GlobalData.gTitle[i] = sb.ToString();

        // The builder is emptied before each getter so one field's text cannot carry into the
        // next, and Capacity is set to the size chosen for that field.
        sb.Length = 0;
        sb.Capacity = 128;
        setup.GetServer(i, sb);
        GlobalData.gServer[i] = sb.ToString();

        sb.Length = 0;
        sb.Capacity = 64;
        setup.GetAccount(i, sb);
        GlobalData.gAccount[i] = sb.ToString();
        sb.Length = 0;
        sb.Capacity = 32;
        setup.GetPassword(i, sb);
        GlobalData.gPassword[i] = sb.ToString();
        // Port, active and in-use flags come back as values, not through the builder.
        GlobalData.gPort[i] = setup.GetPort(i);
        GlobalData.gActive[i] = setup.GetActive(i);
        GlobalData.gInUse[i] = setup.GetInUse(i);
      } //'for i

      StringBuilder sbSMTP = new StringBuilder(256);

      setup.GetSMTPServer(sbSMTP);
      GlobalData.gSMTPServer = sbSMTP.ToString();

      setup.GetSMTPSender(sbSMTP);
      GlobalData.gSMTPSender = sbSMTP.ToString();

      GlobalData.gSMTPPort = setup.GetSMTPPort();
      // A stored SMTP port of 0 is taken as unset and replaced by 25.
      if (GlobalData.gSMTPPort == 0)
      {
        GlobalData.gSMTPPort = 25;
      }
      GlobalData.gSMTPReqAuth = setup.GetSMTPReqAuth();
      setup.GetSMTPUsername(sbSMTP);
      GlobalData.gSMTPUsername = sbSMTP.ToString();

      setup.GetSMTPPassword(sbSMTP);
      GlobalData.gSMTPPassword = sbSMTP.ToString();

      //'Restore states Friend Sound On/OFF
      if (GlobalData.gFriendsSound)
      {
        cbFriendSound.Checked = true;
        cbFriendSound.Text = "Friend Sound is ON";
        pictureBox2.Image = GlobalData.friend_sound_on;
      }
      else
      {
        cbFriendSound.Checked = false;
        cbFriendSound.Text = "Friend Sound is OFF";
        pictureBox2.Image = GlobalData.friend_sound_off;
      }

      // Timer start at launch: the window stays hidden, and popup suspension, the error streak and
      // the scan count are reset as the Timer button does. getListViewData then runs the first
      // check at once and re-arms WaitTimer for the next.
      if (GlobalData.gStartupAuto)
      {
        GlobalData.gAutoFlag = true;

        ContextAuto();
        Application.DoEvents();
        this.mainToolbar.Refresh();
        this.Hide();
        GlobalData.ShouldBeHidden = true;
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.Size = JustInboxSize;

        this.mainToolbar.Enabled = false;
        this.mainToolbar.Enabled = true;
        this.mainToolbar.Refresh();
        GlobalData.gSuspendPopup = false;
        GlobalData.gServerErrors = 0;
        GlobalData.gScanCount = 1;
        getListViewData();
      }
      else
      {
        // Manual start: ShouldBeHidden is cleared so MainForm_SizeChanged stops hiding the window,
        // and the window is shown in front.
        GlobalData.ShouldBeHidden = false;
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.Size = JustInboxSize;
        this.TopMost = true;

        this.Show();
        this.TopMost = false;
        this.mainToolbar.Enabled = false;
        this.mainToolbar.Enabled = true;
        this.mainToolbar.Refresh();
      }
    } //mainform_load

    /// <summary>
    /// Disables the main window while the modal account setup runs, then re-enables it; each change
    /// also triggers MainForm_EnabledChanged.
    /// </summary>
    public void DoAcntSetup()
    {
      this.Enabled = false;
      this.mainToolbar.Refresh();
      AcntSetup acntSetup = new AcntSetup();
      acntSetup.SetupAccounts();
      this.Enabled = true;
      this.mainToolbar.Refresh();
    } //DoAcntSetup

    /// <summary>
    /// Runs the options dialog with the main window disabled, then syncs checkBox1 to the current
    /// gAutoDelete.
    /// </summary>
    public void Options()
    {
      this.Enabled = false;
      this.mainToolbar.Refresh();
      OptionsForm OF = new OptionsForm();
      OF.DoOptions();
      this.Enabled = true;
      if (GlobalData.gAutoDelete)
      {
        checkBox1.Checked = true;
        checkBox1.Text = "Auto Delete is ON";
      }
      else
      {
        checkBox1.Checked = false;
        checkBox1.Text = "Auto Delete is OFF";
      }
      this.mainToolbar.Refresh();
    } //Options

    /// <summary>
    /// Menu version of the toolbar Check button. After the trial test it forces manual mode,
    /// disables the window during the check and returns focus to the list.
    /// </summary>
    private void MmenuItem2_Click(object sender, System.EventArgs e)
    {
      //'Set up for a 28 Day Trial
      if (JustInbox.setup.CheckEmail() == 42)
      {
        TrialEnd TE = new TrialEnd();
        TE.ShowDialog();
        if (JustInbox.setup.CheckEmail() == 42)
        {
          Application.Exit();
          return;
        };
      }
      GlobalData.gAutoFlag = false;

      this.Enabled = false;
      this.mainToolbar.Refresh();

      getListViewData();

      this.Enabled = true;
      this.listView1.Focus();
      this.mainToolbar.Refresh();
    } //'MmenuItem2_Click

    /// <summary>
    /// Clears timer mode, then asks the form to close; MainForm_Closing can still cancel the close.
    /// </summary>
    private void MmenuItem4_Click(object sender, System.EventArgs e)
    {
      GlobalData.gAutoFlag = false;
      this.Close();
      
    } //'MmenuItem4_Click

    /// <summary>
    /// Leaves timer mode before showing the status dialog.
    /// </summary>
    private void MmenuItem3_Click(object sender, System.EventArgs e)
    {
      GlobalData.gAutoFlag = false;
      this.mainToolbar.Refresh();
      ShowStatusForm();
      this.mainToolbar.Refresh();
    } //'MmenuItem3_Click

    /// <summary>
    /// Trial test, then account setup with timer mode cleared.
    /// </summary>
    private void MmenuItem6_Click(object sender, System.EventArgs e)
    {
      //'Set up for a 28 Day Trial
      if (JustInbox.setup.CheckEmail() == 42)
      {
        TrialEnd TE = new TrialEnd();
        TE.ShowDialog();
        if (JustInbox.setup.CheckEmail() == 42)
        {
          Application.Exit();
          return;
        }
      }
      GlobalData.gAutoFlag = false;
      this.DoAcntSetup();
    } //'MmenuItem6_Click

    /// <summary>
    /// Leaves timer mode before the options dialog opens.
    /// </summary>
    private void MmenuItem7_Click(object sender, System.EventArgs e)
    {
      GlobalData.gAutoFlag = false;
      this.Options();

    } //MmenuItem7_Click

    /// <summary>
    /// Opens the help file from the installed folder, or explains in a message box that it is
    /// missing.
    /// </summary>
    private void MmenuItem9_Click(object sender, System.EventArgs e)
    {
      //'ShowHelp() displays Help topics
      StringBuilder sbHelpPath = new StringBuilder(1024);
      setup.FindInstalledPath(sbHelpPath);
      // The file name is appended directly, so FindInstalledPath has to leave a trailing path
      // separator in the builder.
      sbHelpPath.Append("justinbox.chm");
      string strHelpPath = sbHelpPath.ToString();
      bool bHelpExists = File.Exists(strHelpPath);
      if (bHelpExists)
      {
      System.Windows.Forms.Help.ShowHelp(this, strHelpPath);
      }
      else
      {
        string msgHelpNF = "JustInbox - No Help File";
        string msgBoxHF = "Help File not found. Uninstalling and then Installing JustInbox may solve this problem.";
        MessageBox.Show(msgBoxHF, msgHelpNF);
      }
    } //MmenuItem9_Click

    /// <summary>
    /// Modal About dialog; unlike the toolbar About button, EDLinkClicked is not tested here.
    /// </summary>
    private void MmenuItem10_Click(object sender, System.EventArgs e)
    {
      AboutForm aboutDlg = new AboutForm();

      aboutDlg.ShowDialog();
      this.mainToolbar.Refresh();
    } //MmenuItem10_Click

    /// <summary>
    /// A tray-icon click does two different things. In timer mode it stops the timer and restores
    /// the idle icon. Otherwise it only cancels any running progress and brings the window forward
    /// at JustInboxSize.
    /// </summary>
    private void notifyIcon1_Click(object sender, System.EventArgs e)
    {

      if (GlobalData.gAutoFlag)
      {
        this.TopMost = true;
        // WaitTimer is disabled first, so no further Tick starts a check.
        WaitTimer.Enabled = false;
        Application.DoEvents();
        GlobalData.gAutoFlag = false;
        GlobalData.gProgressCancel = true;
        notifyIcon1.Icon = Icon0;
        notifyIcon1.Text = "JustInbox";
        this.Show();
        this.TopMost = false;
        this.mainToolbar.Refresh();
        return;
      }
      else
      { //'Restore display to front and Auto Start
        //'(If not in progress)
        GlobalData.gProgressCancel = true;
        this.WindowState = System.Windows.Forms.FormWindowState.Normal;
        this.Size = JustInboxSize;
        notifyIcon1.Text = "JustInbox";
        this.TopMost = true;

        this.Show();

        this.TopMost = false;
        this.mainToolbar.Refresh();
        this.Show();
      }

    } //notifyIcon1_Click

    /// <summary>
    /// Tray Stop Timer item: ends timer mode, stops WaitTimer, shows the window and switches the
    /// tray menu back to manual through ContextManual.
    /// </summary>
    private void menuItem3_Click(object sender, System.EventArgs e)
    {
      GlobalData.gAutoFlag = false;
      GlobalData.gProgressCancel = true;
      WaitTimer.Enabled = false;

      Application.DoEvents();
      this.TopMost = true;
      this.WindowState = System.Windows.Forms.FormWindowState.Normal;
      this.Size = JustInboxSize;

      this.Show();

      this.TopMost = false;
      this.mainToolbar.Enabled = true;

      notifyIcon1.Icon = Icon0;
      notifyIcon1.Text = "JustInbox";
      ContextManual();
      this.mainToolbar.Refresh();
      Application.DoEvents();
    } //'menuItem3_Click

    /// <summary>
    /// One timer-mode cycle. The timer is stopped before calling getListViewData, which re-enables
    /// it at its end; leaving it running would let the DoEvents calls inside that method process
    /// another Tick and start a second check during the first.
    /// </summary>
    private void WaitTimer_Tick(object sender, System.EventArgs e)
    {
      WaitTimer.Enabled = false;
      notifyIcon1.Text = "JustInbox";
      getListViewData();
    }

    /// <summary>
    /// Toolbar dispatch on each button's Tag string. The case labels must match the Tags set in
    /// InitializeComponent exactly, including the lowercase "hide" and "help".
    /// </summary>
    private void mainToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {

      notifyIcon1.Text = "JustInbox";
      string tempTag = e.Button.Tag.ToString();
      TrialEnd TE;
      TrialEnd TE1;
      int TotDel;
      TrialEnd TE2;
      Log DataLog;
      TrialEnd TE3;
      KeyManage SearchParms;
      AboutForm aboutDlg;
      switch (tempTag)
      {

        // Manual check: the trial test, then gAutoFlag cleared so getListViewData shows its
        // results instead of re-arming the timer.
        case "DownloadNow": //'hits Download
          //Set up for a 28 Day Trial
          if (setup.CheckEmail() == 42)
          {
            TE = new TrialEnd();
            TE.ShowDialog();

            if (setup.CheckEmail() == 42)
            {
              Application.Exit();
              return;
            }
          }
          GlobalData.gAutoFlag = false;

          this.Enabled = false;
          this.mainToolbar.Refresh();

          getListViewData();


          this.Enabled = true;
          this.listView1.Focus();
          this.mainToolbar.Refresh();
          break;

        // Deletions started here count toward gTotDelMan; the list context menu adds to
        // gTotDelItems instead, and automatic runs add to gTotDelAuto.
        case "DeleteMail": //hits DeleteMail
          this.Enabled = false;
          TotDel = DeleteUnwantedMail();
          GlobalData.gTotDelMan += TotDel;
          this.Enabled = true;
          this.listView1.Focus();
          this.mainToolbar.Refresh();
          break;

        case "AccountSetup": //'AccountSetup
          if (setup.CheckEmail() == 42)
          {
            TE1 = new TrialEnd();
            TE1.ShowDialog();
            if (setup.CheckEmail() == 42)
            {
              Application.Exit();
              return;
            }
          }
          GlobalData.gAutoFlag = false;
          DoAcntSetup();
          break;

        case "AccountStatus": //'AccountStatus:
          ShowStatusForm();
          break;

        // Starts timer mode. It resets popup suspension, the server-error streak and the scan
        // count, then runs the first check immediately; getListViewData re-arms WaitTimer after
        // it.
        case "TimerButton": //'Timer
          if (setup.CheckEmail() == 42)
          {
            TE2 = new TrialEnd();
            TE2.ShowDialog();
            if (setup.CheckEmail() == 42)
            {
              Application.Exit();
              return;
            }
          }
          GlobalData.gAutoFlag = true;
          ContextAuto();
          Application.DoEvents();
          this.mainToolbar.Refresh();
          GlobalData.gSuspendPopup = false;
          GlobalData.gServerErrors = 0;
          GlobalData.gScanCount = 1;
          getListViewData();
          break;

        case "RunOptions": // options:
          Options();
          break;

        case "ViewLog": // "ViewLog" Button as a short cut
          DataLog = new Log();
          DataLog.ShowLog();
          this.mainToolbar.Refresh();
          break;

        // Hides to the tray without touching timer mode. The icon and tip show whether messages
        // from the last check are waiting, for example "JustInbox Idle 5 Messages".
        case "hide": //'Hide:

          if (GlobalData.gMsgCount == 0)
          {
            notifyIcon1.Icon = Icon0;
            notifyIcon1.Text = "JustInbox Idle";
            ContextHidden();
            Application.DoEvents();
            this.Hide();
            this.mainToolbar.Refresh();
          }
          else
          {
            notifyIcon1.Icon = Icon3;
            notifyIcon1.Text = "JustInbox Idle " + GlobalData.gMsgCount.ToString() + " Messages";
            ContextHidden();
            Application.DoEvents();
            this.Hide();
            this.mainToolbar.Refresh();
          }
          break;

        case "KeySearch": //KeySearch
          if (setup.CheckEmail() == 42)
          {
            TE3 = new TrialEnd();
            TE3.ShowDialog();
            if (setup.CheckEmail() == 42)
            {
              Application.Exit();
              return;
            }
          }
          
          SearchParms = new KeyManage();
          SearchParms.ShowDialog();
          // The key dialog is disposed as soon as it closes.
          SearchParms.Dispose();
          SearchParms = null;
          break;

        // Same steps as the Exit menu item: timer mode is cleared, then Close runs
        // MainForm_Closing.
        case "Exit": //'Exit:
          GlobalData.gAutoFlag = false;
          this.Close();
          break;

        case "help": //'Help:
          StringBuilder sbHelpPathTB = new StringBuilder(1024);
          setup.FindInstalledPath(sbHelpPathTB);
          sbHelpPathTB.Append("justinbox.chm");
          string strHelpPathTB = sbHelpPathTB.ToString();
          bool bHelpExistsTB = File.Exists(strHelpPathTB);
          if (bHelpExistsTB)
          {
            System.Windows.Forms.Help.ShowHelp(this, strHelpPathTB);
          }
          else
          {
            string msgHelpNF = "JustInbox - No Help File";
            string msgBoxHF = "Help File not found. Uninstalling and then Installing JustInbox may solve this problem.";
            MessageBox.Show(msgBoxHF, msgHelpNF);
          }
          break;

        case "About": //'About:
          aboutDlg = new AboutForm();
          aboutDlg.ShowDialog();
          // If the About dialog set EDLinkClicked, the program is asked to exit and the flag is
          // cleared.
          if (GlobalData.EDLinkClicked)
          {
            Application.Exit();
            GlobalData.EDLinkClicked = false;
          }
          this.mainToolbar.Refresh();
          break;

      } //tempTag

    } //'mainToolbar_ButtonClick

    /// <summary>
    /// Stops timer checks and cancels progress, disables the toolbar and brings the window to the
    /// front.
    /// </summary>
    private void menuItem5_Click(object sender, System.EventArgs e)
    {
      this.mainToolbar.Enabled = false;
      GlobalData.gProgressCancel = true;
      WaitTimer.Enabled = false;
      this.TopMost = true;
      this.Show();

      this.TopMost = false;
      this.mainToolbar.Refresh();
      Application.DoEvents();
      
    } //'menuItem5_Click

    /// <summary>
    /// Runs on every close request. It writes the statistics file, then closes straight away during
    /// a Windows shutdown and otherwise asks the user, cancelling the close on No. The statistics
    /// are saved even when the user answers No.
    /// </summary>
    private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      //'A trial that has ended closes at once: nothing is saved or asked
      if (JustInbox.setup.CheckEmail() == 42)
      {
        return;
      }
      //'Before we terminate save the items which have to survive between program runs
      string statsPath = GlobalData.gOptionsPath + "\\Stats.dat";
      // Snapshot of the counters and the AutoDelete and Friend Sound flags, serialized in the
      // order MainForm_Load reads them back.
      StatBuffer statbuf = new StatBuffer();
      statbuf.bTotDownloads = GlobalData.gTotDownloads;
      statbuf.bTotDelMan = GlobalData.gTotDelMan;
      statbuf.bTotDelAuto = GlobalData.gTotDelAuto;
      statbuf.bTotDelItems = GlobalData.gTotDelItems;
      statbuf.bFoeHits = GlobalData.gFoeHits;
      statbuf.bAutoDelete = GlobalData.gAutoDelete;
      statbuf.bFriendSound = GlobalData.gFriendsSound;

      IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      // FileMode.Create replaces any earlier Stats.dat completely.
      Stream streamWrite = new FileStream(statsPath,
      FileMode.Create, FileAccess.Write, FileShare.None);

      formatter.Serialize(streamWrite, statbuf.bTotDownloads);
      formatter.Serialize(streamWrite, statbuf.bTotDelMan);
      formatter.Serialize(streamWrite, statbuf.bTotDelAuto);
      formatter.Serialize(streamWrite, statbuf.bTotDelItems);
      formatter.Serialize(streamWrite, statbuf.bFoeHits);
      formatter.Serialize(streamWrite, statbuf.bAutoDelete);
      formatter.Serialize(streamWrite, statbuf.bFriendSound);

              streamWrite.Close(); //Stats.dat

      // During a shutdown the prompt is skipped, so the session does not wait for an answer.
      if (WindowsShutdown)
      {
        Application.Exit();
        return;
      }
      else
      {
      // Passing this as owner ties the prompt to the main window.
      DialogResult result = MessageBox.Show(this, "Shut Down JustInbox?", "JustInbox", MessageBoxButtons.YesNo);
      {
        if (result == DialogResult.Yes)
        {
          e.Cancel = false;
        
        }
        else
        {
          e.Cancel = true;
        
        }
      }
      }
    } //mainform_closing

    /// <summary>
    /// Actions menu Start Timer Run: starts timer mode and the first check like the Timer button,
    /// except that gServerErrors, gSuspendPopup and gScanCount keep their previous values.
    /// </summary>
    private void menuItem6_Click(object sender, System.EventArgs e)
    {

      //'Set up for a 28 Day Trial
      if (JustInbox.setup.CheckEmail() == 42)
          {
        TrialEnd TE = new TrialEnd();
        TE.ShowDialog();
        if (JustInbox.setup.CheckEmail() == 42)
        {
          Application.Exit();
          return;
        }
          }

      GlobalData.gAutoFlag = true;
      ContextAuto();
      Application.DoEvents();
      this.Hide();
      this.mainToolbar.Refresh();
      getListViewData();

    } //'menuItem6_Click

    /// <summary>
    /// Shows one message's text in a modal LVMsg window titled caption, with the main window
    /// disabled until it closes.
    /// </summary>
    public void showLVRow(string MsgTxt, string caption)
    {
      LVMsg lvm = new LVMsg();
      lvm.textLV.Text = MsgTxt;
      lvm.Text = caption;
      lvm.Enabled = true;
      this.Enabled = false;
      this.mainToolbar.Refresh();
      lvm.ShowDialog();
      this.Enabled = true;
      this.listView1.Focus();
      this.mainToolbar.Refresh();

    } //showLVRow

    /// <summary>
    /// Shows the status dialog only when at least one account slot is in use; otherwise it explains
    /// how to set one up and clears timer mode.
    /// </summary>
    public void ShowStatusForm() 
    {
    
      bool anyActFlag = false;
      for (int ix = 0; ix < GlobalData.gMaxAccount; ix++)
      {
        if (GlobalData.gInUse[ix])
        {
          anyActFlag = true;
        }
      }

      StringBuilder sbAcctInf;
      string caption;
      if (!anyActFlag)
      {
        GlobalData.gAutoFlag = false; //' If ACCOUNTS NOT SET UP
        sbAcctInf = new StringBuilder();
        sbAcctInf.Append("Accounts have not yet been set up.");
        sbAcctInf.Append(GlobalData.CRLF + GlobalData.CRLF);
        sbAcctInf.Append("Select 'Email Account Setup' from the Options menu");
        sbAcctInf.Append(GlobalData.CRLF);
        sbAcctInf.Append("or click the 'Accounts' button and open an account.");
        caption = "JustInbox - Account Set Up";
        MessageBox.Show(sbAcctInf.ToString(), caption);
      }
      else
      {
        StatusForm sForm = new StatusForm();
        this.Enabled = false;
        this.mainToolbar.Refresh();
        sForm.ShowDialog();
        this.Enabled = true;
        this.mainToolbar.Refresh();
      }
    } //end ShowStatusForm

    /// <summary>
    /// Fires on both disable and re-enable. Each time it activates the main window and redraws the
    /// toolbar, which happens around every modal dialog this class opens.
    /// </summary>
    private void MainForm_EnabledChanged(object sender, System.EventArgs e)
    {
      this.Activate();
      this.mainToolbar.Refresh();
      Application.DoEvents();
    } //MainForm_EnabledChanged

    /// <summary>
    /// Context-menu twin of listView1_DoubleClick: the same per-row preview through the hidden
    /// Index column.
    /// </summary>
    private void CmenuItemLV_View_Click(object sender, System.EventArgs e)
    {
      string MsgTxt;
      string caption;
      int col;
      ListViewItem item;

      for (int i = 0; i < listView1.SelectedItems.Count; i++)
      {
        item = listView1.SelectedItems[i];
        item.Checked = false;
        col = Convert.ToInt32(item.SubItems[8].Text);
        MsgTxt = GlobalData.gMsgText[col];

        StringBuilder sb1 = new StringBuilder();
        sb1.Append("JustInbox - Message Preview - First ");
        sb1.Append(GlobalData.gMsgLines);
        sb1.Append(" Lines");
        caption = sb1.ToString();
        GlobalData.gHeaderIndex = col;
        Application.DoEvents();
        showLVRow(MsgTxt, caption);
      }
    } //CmenuItemLV_View_Click

    /// <summary>
    /// Context-menu delete; its count goes to gTotDelItems.
    /// </summary>
    private void menuItem7_Click(object sender, System.EventArgs e)
    {
      int TotDel = DeleteUnwantedMail();
      GlobalData.gTotDelItems += TotDel;
    } //menuItem7_Click

    /// <summary>
    /// Writes LogBuffer.MainLog as one serialized object to LogDataFile.dat in the options folder,
    /// replacing any earlier file, and always returns 0.
    /// </summary>
    public Int32 SaveLog(string LogData)
    {

      string fn = GlobalData.gOptionsPath + "\\LogDataFile.dat";

      IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

      //'Store the main log in the LogDataFile.dat file.
      Stream streamWrite = new FileStream(fn,
      FileMode.Create, FileAccess.Write, FileShare.None);

      formatter.Serialize(streamWrite, LogBuffer.MainLog);

              streamWrite.Close();
      return 0;
    }// SaveLog


    /// <summary>
    /// Returns 0 when the first 16 bytes of both arrays match and -1 at the first difference; both
    /// arrays need at least 16 bytes, or the indexing throws.
    /// </summary>
    public int CompareHash(byte[] newHash, byte[] refHash)
    {
      //'Compare two byte arrays 
      for (int i = 0; i <= 15; i++)
      {
        if (newHash[i] != refHash[i])
        {
          return -1;
        }
      }
      return 0;
    } //CompareHash

    /// <summary>
    /// Actions menu delete, counted in gTotDelMan like the toolbar Delete button, with the window
    /// disabled while it runs.
    /// </summary>
    private void menuItem5_Click_1(object sender, System.EventArgs e)
    {
      this.Enabled = false;
      int TotDel = DeleteUnwantedMail();
      GlobalData.gTotDelMan += TotDel;
      this.Enabled = true;
      this.listView1.Focus();
      this.mainToolbar.Refresh();
    } //menuItem5_Click_1

    /// <summary>
    /// Opens the activity log through Log.ShowLog.
    /// </summary>
    private void menuItem8_Click(object sender, System.EventArgs e)
    {
      Log dataLog = new Log();
      dataLog.ShowLog();
    } //menuItem8_Click

    /// <summary>
    /// Same hide-to-tray steps as the toolbar Hide button, with the icon chosen by gMsgCount.
    /// </summary>
    private void menuItem10_Click(object sender, System.EventArgs e)
    {
      if (GlobalData.gMsgCount == 0)
      {
        notifyIcon1.Icon = Icon0;
        notifyIcon1.Text = "JustInbox Idle";
        ContextHidden();
        Application.DoEvents();
        this.Hide();
        this.mainToolbar.Refresh();
      }
      else
      {
        notifyIcon1.Icon = Icon3;
        notifyIcon1.Text = "JustInbox Idle " + GlobalData.gMsgCount.ToString() + " Messages";
        ContextHidden();
        Application.DoEvents();
        this.Hide();
        this.mainToolbar.Refresh();
      }
    } //menuItem10_Click

    /// <summary>
    /// Trial test, then the search-key dialog.
    /// </summary>
    private void menuItem11_Click(object sender, System.EventArgs e)
    {
      //'Set up for a 28 Day Trial
      if (JustInbox.setup.CheckEmail() == 42)
      {
        TrialEnd TE = new TrialEnd();
        TE.ShowDialog();
        if (JustInbox.setup.CheckEmail() == 42)
        {
          Application.Exit();
          return;
        };
      }
      KeyManage SearchParms = new KeyManage();
      SearchParms.ShowDialog();
    } //'menuItem11_Click

    /// <summary>
    /// Tray menu for manual use: Open enabled, Stop Timer disabled, and the idle icon.
    /// </summary>
    public void ContextManual()
    {
      CmenuItem6.Enabled = true;
      menuItem3.Enabled = false;
      notifyIcon1.Icon = Icon0;
    } //ContextManual

    /// <summary>
    /// Same menu state as ContextManual, but it leaves the tray icon chosen by the caller.
    /// </summary>
    public void ContextHidden()
    {
      CmenuItem6.Enabled = true;
      menuItem3.Enabled = false;
    } //ContextHidden

    /// <summary>
    /// Tray menu for timer mode: Open disabled and Stop Timer enabled, so the timer is left from
    /// the tray through Stop Timer or a click on the icon.
    /// </summary>
    public void ContextAuto()
    {
      CmenuItem6.Enabled = false;
      menuItem3.Enabled = true;
    } //ContextAuto

    /// <summary>
    /// Keeps gAutoDelete, the tooltip, the label and the picture in step with the box; the flag is
    /// saved to Stats.dat when the window closes.
    /// </summary>
    private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
    {
      if (checkBox1.Checked)
      {
        GlobalData.gAutoDelete = true;
        toolTip1.SetToolTip(pictureBox1, GlobalData.gAutoDeleteONToolTip);
  
        checkBox1.Checked = true;
        checkBox1.Text = "Auto Delete is ON";
        pictureBox1.Image = GlobalData.image_on;
      }
      else
      {
        GlobalData.gAutoDelete = false;
        toolTip1.SetToolTip(pictureBox1, GlobalData.gAutoDeleteOFFToolTip);

        checkBox1.Text = "Auto Delete is OFF";
        pictureBox1.Image = GlobalData.image_off;
      }
    } //checkBox1_CheckedChanged

    /// <summary>
    /// Same pattern for Friend Sound: gFriendsSound follows the box and is written to Stats.dat on
    /// close.
    /// </summary>
    private void cbFriendSound_CheckedChanged(object sender, System.EventArgs e)
    {
      if (cbFriendSound.Checked)
      {
        GlobalData.gFriendsSound = true;
        cbFriendSound.Text = "Friend Sound is ON";
        pictureBox2.Image = GlobalData.friend_sound_on;
      }
      else
      {
        GlobalData.gFriendsSound = false;
        cbFriendSound.Text = "Friend Sound is OFF";
        pictureBox2.Image = GlobalData.friend_sound_off;
      }
    }

    /// <summary>
    /// Turns a numeric run error code into a short message; codes 0, 2, 3, 5, 8, 26, 31 and 32 have
    /// their own text.
    /// </summary>
    public string DecodeRunError(int msgRun)
    {

      string msg;
      switch (msgRun)
      {
        case 0: //:  The operating system is out of memory or resources.
          msg = "The operating system is out of memory or resources";
          break;
        case 2: // :  The specified file was not found.
          msg = "File not Found";
          break;
        case 3: // :  The specified path was not found.
          msg = "File Path not Found";
          break;
        case 5: // :  The operating system denied access to the specified file.
          msg = "Access to File Denied";
          break;
        case 8: // :  There was not enough memory to complete the operation.
          msg = "Out of Memory";
          break;
        case 31: // :  There is no association for the specified file type.
          msg = "File Type not Recognized";
          break;
        case 26: // :  A sharing violation occurred.
          msg = "File Share Problem";
          break;

        case 32: //'  :  The specified DLL was not found.
          msg = "DLL not found";
          break;
        // Any other code, 1 or 4 for example, gets this generic text.
        default: // :  Unknown error.
          msg = "Unspecified System Error";
          break;
      }

      return msg; //'Unknown error message
    } // DecodeRunError


      } // MainForm
} //namespace JustInbox
