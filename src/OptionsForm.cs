/*
 * A modal options dialog. Load copies the current GlobalData settings and the registry start-up
 * state into the controls. OK checks the three numeric fields, writes everything back to
 * GlobalData, sets or removes the start-up entry, passes the SMTP settings to setup and saves the
 * options file. A field that fails its check shows a message and leaves the dialog open with
 * nothing changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// The run options. OK stores the options that Util keeps in OptionsFile.dat, the SMTP
	/// settings through setup.dll and the start-with-the-system entry; Cancel changes nothing.
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gbCheck;
		private System.Windows.Forms.GroupBox gbStart;
		private System.Windows.Forms.GroupBox gbTests;
		private System.Windows.Forms.GroupBox gbSMTP;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tTimer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tLines;
		private System.Windows.Forms.CheckBox ckTruncate;
		private System.Windows.Forms.CheckBox ckHeader;
		private System.Windows.Forms.CheckBox ckAutoDelete;
		private System.Windows.Forms.CheckBox ckDeleteLog;
		private System.Windows.Forms.CheckBox ckStartAuto;
		private System.Windows.Forms.CheckBox ckStartSystem;
		private System.Windows.Forms.CheckBox ckJunk;
		private System.Windows.Forms.CheckBox ckFriend;
		private System.Windows.Forms.CheckBox ckAction;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tSMTPServer;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tSMTPPort;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tSMTPSender;
		private System.Windows.Forms.CheckBox ckReqAuth;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tSMTPUser;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox tSMTPPassword;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.ComponentModel.Container components = null;

		public OptionsForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.gbCheck = new System.Windows.Forms.GroupBox();
			this.gbStart = new System.Windows.Forms.GroupBox();
			this.gbTests = new System.Windows.Forms.GroupBox();
			this.gbSMTP = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tTimer = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tLines = new System.Windows.Forms.TextBox();
			this.ckTruncate = new System.Windows.Forms.CheckBox();
			this.ckHeader = new System.Windows.Forms.CheckBox();
			this.ckAutoDelete = new System.Windows.Forms.CheckBox();
			this.ckDeleteLog = new System.Windows.Forms.CheckBox();
			this.ckStartAuto = new System.Windows.Forms.CheckBox();
			this.ckStartSystem = new System.Windows.Forms.CheckBox();
			this.ckJunk = new System.Windows.Forms.CheckBox();
			this.ckFriend = new System.Windows.Forms.CheckBox();
			this.ckAction = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tSMTPServer = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tSMTPPort = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tSMTPSender = new System.Windows.Forms.TextBox();
			this.ckReqAuth = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tSMTPUser = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.tSMTPPassword = new System.Windows.Forms.TextBox();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.gbCheck.SuspendLayout();
			this.gbStart.SuspendLayout();
			this.gbTests.SuspendLayout();
			this.gbSMTP.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbCheck
			// 
			this.gbCheck.Controls.Add(this.label1);
			this.gbCheck.Controls.Add(this.tTimer);
			this.gbCheck.Controls.Add(this.label2);
			this.gbCheck.Controls.Add(this.label3);
			this.gbCheck.Controls.Add(this.tLines);
			this.gbCheck.Controls.Add(this.ckTruncate);
			this.gbCheck.Controls.Add(this.ckHeader);
			this.gbCheck.Controls.Add(this.ckAutoDelete);
			this.gbCheck.Controls.Add(this.ckDeleteLog);
			this.gbCheck.Location = new System.Drawing.Point(8, 8);
			this.gbCheck.Name = "gbCheck";
			this.gbCheck.Size = new System.Drawing.Size(264, 184);
			this.gbCheck.TabIndex = 0;
			this.gbCheck.TabStop = false;
			this.gbCheck.Text = "Checking";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Check every";
			// 
			// tTimer
			// 
			this.tTimer.Location = new System.Drawing.Point(88, 21);
			this.tTimer.Name = "tTimer";
			this.tTimer.Size = new System.Drawing.Size(48, 20);
			this.tTimer.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(142, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "minutes";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 52);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(76, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Preview lines:";
			// 
			// tLines
			// 
			this.tLines.Location = new System.Drawing.Point(88, 49);
			this.tLines.Name = "tLines";
			this.tLines.Size = new System.Drawing.Size(48, 20);
			this.tLines.TabIndex = 8;
			// 
			// ckTruncate
			// 
			this.ckTruncate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckTruncate.Location = new System.Drawing.Point(12, 76);
			this.ckTruncate.Name = "ckTruncate";
			this.ckTruncate.Size = new System.Drawing.Size(240, 24);
			this.ckTruncate.TabIndex = 9;
			this.ckTruncate.Text = "Truncate long previews";
			// 
			// ckHeader
			// 
			this.ckHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckHeader.Location = new System.Drawing.Point(12, 100);
			this.ckHeader.Name = "ckHeader";
			this.ckHeader.Size = new System.Drawing.Size(240, 24);
			this.ckHeader.TabIndex = 10;
			this.ckHeader.Text = "Keep the message header";
			// 
			// ckAutoDelete
			// 
			this.ckAutoDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckAutoDelete.Location = new System.Drawing.Point(12, 124);
			this.ckAutoDelete.Name = "ckAutoDelete";
			this.ckAutoDelete.Size = new System.Drawing.Size(240, 24);
			this.ckAutoDelete.TabIndex = 11;
			this.ckAutoDelete.Text = "Delete junk automatically";
			// 
			// ckDeleteLog
			// 
			this.ckDeleteLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckDeleteLog.Location = new System.Drawing.Point(12, 148);
			this.ckDeleteLog.Name = "ckDeleteLog";
			this.ckDeleteLog.Size = new System.Drawing.Size(240, 24);
			this.ckDeleteLog.TabIndex = 12;
			this.ckDeleteLog.Text = "Trim the log when it grows large";
			// 
			// gbStart
			// 
			this.gbStart.Controls.Add(this.ckStartAuto);
			this.gbStart.Controls.Add(this.ckStartSystem);
			this.gbStart.Location = new System.Drawing.Point(8, 200);
			this.gbStart.Name = "gbStart";
			this.gbStart.Size = new System.Drawing.Size(264, 92);
			this.gbStart.TabIndex = 1;
			this.gbStart.TabStop = false;
			this.gbStart.Text = "Starting";
			// 
			// ckStartAuto
			// 
			this.ckStartAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckStartAuto.Location = new System.Drawing.Point(12, 24);
			this.ckStartAuto.Name = "ckStartAuto";
			this.ckStartAuto.Size = new System.Drawing.Size(240, 24);
			this.ckStartAuto.TabIndex = 13;
			this.ckStartAuto.Text = "Start in timer mode";
			// 
			// ckStartSystem
			// 
			this.ckStartSystem.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckStartSystem.Location = new System.Drawing.Point(12, 52);
			this.ckStartSystem.Name = "ckStartSystem";
			this.ckStartSystem.Size = new System.Drawing.Size(240, 24);
			this.ckStartSystem.TabIndex = 14;
			this.ckStartSystem.Text = "Start with the system";
			// 
			// gbTests
			// 
			this.gbTests.Controls.Add(this.ckJunk);
			this.gbTests.Controls.Add(this.ckFriend);
			this.gbTests.Controls.Add(this.ckAction);
			this.gbTests.Location = new System.Drawing.Point(280, 8);
			this.gbTests.Name = "gbTests";
			this.gbTests.Size = new System.Drawing.Size(264, 96);
			this.gbTests.TabIndex = 2;
			this.gbTests.TabStop = false;
			this.gbTests.Text = "Marking the mail";
			// 
			// ckJunk
			// 
			this.ckJunk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckJunk.Location = new System.Drawing.Point(12, 20);
			this.ckJunk.Name = "ckJunk";
			this.ckJunk.Size = new System.Drawing.Size(240, 24);
			this.ckJunk.TabIndex = 15;
			this.ckJunk.Text = "Junk mail test";
			// 
			// ckFriend
			// 
			this.ckFriend.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckFriend.Location = new System.Drawing.Point(12, 44);
			this.ckFriend.Name = "ckFriend";
			this.ckFriend.Size = new System.Drawing.Size(240, 24);
			this.ckFriend.TabIndex = 16;
			this.ckFriend.Text = "Friends test";
			// 
			// ckAction
			// 
			this.ckAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckAction.Location = new System.Drawing.Point(12, 68);
			this.ckAction.Name = "ckAction";
			this.ckAction.Size = new System.Drawing.Size(240, 24);
			this.ckAction.TabIndex = 17;
			this.ckAction.Text = "Action test";
			// 
			// gbSMTP
			// 
			this.gbSMTP.Controls.Add(this.label4);
			this.gbSMTP.Controls.Add(this.tSMTPServer);
			this.gbSMTP.Controls.Add(this.label5);
			this.gbSMTP.Controls.Add(this.tSMTPPort);
			this.gbSMTP.Controls.Add(this.label6);
			this.gbSMTP.Controls.Add(this.tSMTPSender);
			this.gbSMTP.Controls.Add(this.ckReqAuth);
			this.gbSMTP.Controls.Add(this.label7);
			this.gbSMTP.Controls.Add(this.tSMTPUser);
			this.gbSMTP.Controls.Add(this.label8);
			this.gbSMTP.Controls.Add(this.tSMTPPassword);
			this.gbSMTP.Location = new System.Drawing.Point(280, 112);
			this.gbSMTP.Name = "gbSMTP";
			this.gbSMTP.Size = new System.Drawing.Size(264, 180);
			this.gbSMTP.TabIndex = 3;
			this.gbSMTP.TabStop = false;
			this.gbSMTP.Text = "Outgoing mail for actions (SMTP)";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 24);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(76, 16);
			this.label4.TabIndex = 18;
			this.label4.Text = "Server:";
			// 
			// tSMTPServer
			// 
			this.tSMTPServer.Location = new System.Drawing.Point(88, 21);
			this.tSMTPServer.Name = "tSMTPServer";
			this.tSMTPServer.Size = new System.Drawing.Size(164, 20);
			this.tSMTPServer.TabIndex = 19;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 52);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(76, 16);
			this.label5.TabIndex = 20;
			this.label5.Text = "Port:";
			// 
			// tSMTPPort
			// 
			this.tSMTPPort.Location = new System.Drawing.Point(88, 49);
			this.tSMTPPort.Name = "tSMTPPort";
			this.tSMTPPort.Size = new System.Drawing.Size(48, 20);
			this.tSMTPPort.TabIndex = 21;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(12, 80);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(76, 16);
			this.label6.TabIndex = 22;
			this.label6.Text = "Sender:";
			// 
			// tSMTPSender
			// 
			this.tSMTPSender.Location = new System.Drawing.Point(88, 77);
			this.tSMTPSender.Name = "tSMTPSender";
			this.tSMTPSender.Size = new System.Drawing.Size(164, 20);
			this.tSMTPSender.TabIndex = 23;
			// 
			// ckReqAuth
			// 
			this.ckReqAuth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckReqAuth.Location = new System.Drawing.Point(12, 100);
			this.ckReqAuth.Name = "ckReqAuth";
			this.ckReqAuth.Size = new System.Drawing.Size(240, 24);
			this.ckReqAuth.TabIndex = 24;
			this.ckReqAuth.Text = "Requires authentication";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(12, 132);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(76, 16);
			this.label7.TabIndex = 25;
			this.label7.Text = "User name:";
			// 
			// tSMTPUser
			// 
			this.tSMTPUser.Location = new System.Drawing.Point(88, 129);
			this.tSMTPUser.Name = "tSMTPUser";
			this.tSMTPUser.Size = new System.Drawing.Size(164, 20);
			this.tSMTPUser.TabIndex = 26;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(12, 156);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(76, 16);
			this.label8.TabIndex = 27;
			this.label8.Text = "Password:";
			// 
			// tSMTPPassword
			// 
			this.tSMTPPassword.Location = new System.Drawing.Point(88, 153);
			this.tSMTPPassword.PasswordChar = '*';
			this.tSMTPPassword.Name = "tSMTPPassword";
			this.tSMTPPassword.Size = new System.Drawing.Size(164, 20);
			this.tSMTPPassword.TabIndex = 28;
			// 
			// bOK
			// 
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bOK.Location = new System.Drawing.Point(388, 304);
			this.bOK.Name = "bOK";
			this.bOK.TabIndex = 29;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bCancel.Location = new System.Drawing.Point(469, 304);
			this.bCancel.Name = "bCancel";
			this.bCancel.TabIndex = 30;
			this.bCancel.Text = "&Cancel";
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(552, 340);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.gbSMTP);
			this.Controls.Add(this.gbTests);
			this.Controls.Add(this.gbStart);
			this.Controls.Add(this.gbCheck);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Options";
			this.Load += new System.EventHandler(this.OptionsForm_Load);
			this.gbCheck.ResumeLayout(false);
			this.gbStart.ResumeLayout(false);
			this.gbTests.ResumeLayout(false);
			this.gbSMTP.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the dialog and returns when the user closes it.
		/// </summary>
		public void DoOptions()
		{
			// Dispose follows ShowDialog because a closed modal form is not freed; this instance
			// cannot be shown again afterwards.
			ShowDialog();
			Dispose();
		}

		private void OptionsForm_Load(object sender, System.EventArgs e)
		{
			// gTimerWait is kept in milliseconds, and integer division shows whole minutes, so
			// 900000 shows as 15.
			tTimer.Text = (GlobalData.gTimerWait / 60000).ToString();
			tLines.Text = GlobalData.gMsgLines.ToString();
			ckTruncate.Checked = GlobalData.gTruncateFlag;
			ckHeader.Checked = GlobalData.gShowHeaderFlag;
			ckAutoDelete.Checked = GlobalData.gAutoDelete;
			ckDeleteLog.Checked = GlobalData.gDeleteLog;
			ckStartAuto.Checked = GlobalData.gStartupAuto;
			// This box reflects the registry entry, not gTrayStartup.
			ckStartSystem.Checked = setup.CheckExistsStartupViaRegistry();
			ckJunk.Checked = GlobalData.gJunkTest;
			ckFriend.Checked = GlobalData.gFriendTest;
			ckAction.Checked = GlobalData.gDoActionTest;
			tSMTPServer.Text = GlobalData.gSMTPServer;
			tSMTPPort.Text = GlobalData.gSMTPPort.ToString();
			tSMTPSender.Text = GlobalData.gSMTPSender;
			ckReqAuth.Checked = GlobalData.gSMTPReqAuth;
			tSMTPUser.Text = GlobalData.gSMTPUsername;
			tSMTPPassword.Text = GlobalData.gSMTPPassword;
		}

		private void bOK_Click(object sender, System.EventArgs e)
		{
			int minutes;
			int lines;
			int port;
			// The upper limit keeps the milliseconds within int: 35000 minutes times 60000 is
			// 2,100,000,000, below 2,147,483,647. TryParse rejects empty or non-numeric text
			// without throwing.
			if (!int.TryParse(tTimer.Text.Trim(), out minutes) || minutes < 1 || minutes > 35000)
			{
				MessageBox.Show("The timer must be a number of minutes from 1 to 35000.", "JustInbox - Options");
				return;
			}
			if (!int.TryParse(tLines.Text.Trim(), out lines) || lines < 1)
			{
				MessageBox.Show("The preview lines must be a number, 1 or more.", "JustInbox - Options");
				return;
			}
			if (!int.TryParse(tSMTPPort.Text.Trim(), out port) || port < 1 || port > 65535)
			{
				MessageBox.Show("The SMTP port must be a number from 1 to 65535.", "JustInbox - Options");
				return;
			}
			// Nothing is stored until all three numbers pass, so a rejected entry never leaves the
			// settings half changed.
			GlobalData.gTimerWait = minutes * 60000;
			GlobalData.gMsgLines = lines;
			GlobalData.gTruncateFlag = ckTruncate.Checked;
			GlobalData.gShowHeaderFlag = ckHeader.Checked;
			GlobalData.gAutoDelete = ckAutoDelete.Checked;
			GlobalData.gDeleteLog = ckDeleteLog.Checked;
			GlobalData.gStartupAuto = ckStartAuto.Checked;
			GlobalData.gTrayStartup = ckStartSystem.Checked;
			GlobalData.gJunkTest = ckJunk.Checked;
			GlobalData.gFriendTest = ckFriend.Checked;
			GlobalData.gDoActionTest = ckAction.Checked;
			// The entry is added or removed on every OK, whatever its earlier state.
			if (ckStartSystem.Checked)
			{
				setup.StartupViaRegistry();
			}
			else
			{
				setup.RemoveStartupViaRegistry();
			}
			GlobalData.gSMTPServer = tSMTPServer.Text.Trim();
			GlobalData.gSMTPPort = port;
			GlobalData.gSMTPSender = tSMTPSender.Text.Trim();
			GlobalData.gSMTPReqAuth = ckReqAuth.Checked;
			GlobalData.gSMTPUsername = tSMTPUser.Text.Trim();
			// Unlike the other text fields, the password is not trimmed, so any leading or
			// trailing spaces in it are kept.
			GlobalData.gSMTPPassword = tSMTPPassword.Text;
			// The SMTP values go both to GlobalData and to setup, whose SendIt the forward and
			// notice actions call.
			setup.SetSMTPServer(GlobalData.gSMTPServer);
			setup.SetSMTPPort(port);
			setup.SetSMTPSender(GlobalData.gSMTPSender);
			setup.SetSMTPReqAuth(GlobalData.gSMTPReqAuth);
			setup.SetSMTPUsername(GlobalData.gSMTPUsername);
			setup.SetSMTPPassword(GlobalData.gSMTPPassword);
			// Called last, after every new value is in GlobalData.
			new Util().PutOptions(GlobalData.gOptionsPath + "\\OptionsFile.dat");
			// bOK has no DialogResult of its own, so setting it here is what closes the dialog;
			// the early returns above leave it open.
			this.DialogResult = DialogResult.OK;
		}
	}
}
