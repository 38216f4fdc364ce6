/*
 * The drop-down's index 0 to 9 is the slot index into GlobalData's parallel account arrays.
 * Choosing an entry loads that slot into the fields, and Save and Remove act on the same slot.
 * Save checks the input before it changes anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Sets up the ten POP3 accounts. Save stores the chosen account in GlobalData and through
	/// setup.dll, where MainForm_Load reads it back at the next start.
	/// </summary>
	public class AcntSetup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cbAccount;
		private System.Windows.Forms.TextBox tTitle;
		private System.Windows.Forms.TextBox tServer;
		private System.Windows.Forms.TextBox tPort;
		private System.Windows.Forms.TextBox tUser;
		private System.Windows.Forms.TextBox tPassword;
		private System.Windows.Forms.CheckBox ckActive;
		private System.Windows.Forms.CheckBox ckInUse;
		private System.Windows.Forms.Button bSave;
		private System.Windows.Forms.Button bRemove;
		private System.Windows.Forms.Button bClose;
		private System.ComponentModel.Container components = null;

		public AcntSetup()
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cbAccount = new System.Windows.Forms.ComboBox();
			this.tTitle = new System.Windows.Forms.TextBox();
			this.tServer = new System.Windows.Forms.TextBox();
			this.tPort = new System.Windows.Forms.TextBox();
			this.tUser = new System.Windows.Forms.TextBox();
			this.tPassword = new System.Windows.Forms.TextBox();
			this.ckActive = new System.Windows.Forms.CheckBox();
			this.ckInUse = new System.Windows.Forms.CheckBox();
			this.bSave = new System.Windows.Forms.Button();
			this.bRemove = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 11;
			this.label1.Text = "Account:";
			// 
			// cbAccount
			// 
			this.cbAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAccount.Items.AddRange(new object[] {
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9",
				"10"});
			this.cbAccount.Location = new System.Drawing.Point(104, 16);
			this.cbAccount.Name = "cbAccount";
			this.cbAccount.Size = new System.Drawing.Size(64, 21);
			this.cbAccount.TabIndex = 0;
			this.cbAccount.SelectedIndexChanged += new System.EventHandler(this.cbAccount_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 12;
			this.label2.Text = "Title:";
			// 
			// tTitle
			// 
			this.tTitle.Location = new System.Drawing.Point(104, 48);
			this.tTitle.MaxLength = 63;
			this.tTitle.Name = "tTitle";
			this.tTitle.Size = new System.Drawing.Size(224, 20);
			this.tTitle.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.TabIndex = 13;
			this.label3.Text = "POP3 server:";
			// 
			// tServer
			// 
			this.tServer.Location = new System.Drawing.Point(104, 80);
			this.tServer.MaxLength = 127;
			this.tServer.Name = "tServer";
			this.tServer.Size = new System.Drawing.Size(224, 20);
			this.tServer.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 115);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 16);
			this.label4.TabIndex = 14;
			this.label4.Text = "Port:";
			// 
			// tPort
			// 
			this.tPort.Location = new System.Drawing.Point(104, 112);
			this.tPort.Name = "tPort";
			this.tPort.Size = new System.Drawing.Size(64, 20);
			this.tPort.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 147);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(80, 16);
			this.label5.TabIndex = 15;
			this.label5.Text = "User name:";
			// 
			// tUser
			// 
			this.tUser.Location = new System.Drawing.Point(104, 144);
			this.tUser.MaxLength = 63;
			this.tUser.Name = "tUser";
			this.tUser.Size = new System.Drawing.Size(224, 20);
			this.tUser.TabIndex = 4;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 179);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 16);
			this.label6.TabIndex = 16;
			this.label6.Text = "Password:";
			// 
			// tPassword
			// 
			this.tPassword.Location = new System.Drawing.Point(104, 176);
			this.tPassword.MaxLength = 31;
			this.tPassword.Name = "tPassword";
			this.tPassword.PasswordChar = '*';
			this.tPassword.Size = new System.Drawing.Size(224, 20);
			this.tPassword.TabIndex = 5;
			// 
			// ckInUse
			// 
			this.ckInUse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckInUse.Location = new System.Drawing.Point(104, 208);
			this.ckInUse.Name = "ckInUse";
			this.ckInUse.Size = new System.Drawing.Size(80, 24);
			this.ckInUse.TabIndex = 6;
			this.ckInUse.Text = "In use";
			// 
			// ckActive
			// 
			this.ckActive.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ckActive.Location = new System.Drawing.Point(200, 208);
			this.ckActive.Name = "ckActive";
			this.ckActive.Size = new System.Drawing.Size(128, 24);
			this.ckActive.TabIndex = 7;
			this.ckActive.Text = "Active";
			// 
			// bSave
			// 
			this.bSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bSave.Location = new System.Drawing.Point(88, 248);
			this.bSave.Name = "bSave";
			this.bSave.TabIndex = 8;
			this.bSave.Text = "&Save";
			this.bSave.Click += new System.EventHandler(this.bSave_Click);
			// 
			// bRemove
			// 
			this.bRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bRemove.Location = new System.Drawing.Point(170, 248);
			this.bRemove.Name = "bRemove";
			this.bRemove.TabIndex = 9;
			this.bRemove.Text = "&Remove";
			this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bClose.Location = new System.Drawing.Point(252, 248);
			this.bClose.Name = "bClose";
			this.bClose.TabIndex = 10;
			this.bClose.Text = "&Close";
			// 
			// AcntSetup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(344, 284);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.bRemove);
			this.Controls.Add(this.bSave);
			this.Controls.Add(this.ckActive);
			this.Controls.Add(this.ckInUse);
			this.Controls.Add(this.tPassword);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.tUser);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.tPort);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.tServer);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tTitle);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbAccount);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AcntSetup";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Email Account Setup";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the dialog on account 1 and returns when the user closes it.
		/// </summary>
		public void SetupAccounts()
		{
			// Setting the index fires SelectedIndexChanged, which fills the fields from slot 0
			// before the dialog shows; the form is disposed once it closes, so each setup needs a
			// new instance.
			cbAccount.SelectedIndex = 0;
			ShowDialog();
			Dispose();
		}

		private void cbAccount_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int i = cbAccount.SelectedIndex;
			tTitle.Text = GlobalData.gTitle[i];
			tServer.Text = GlobalData.gServer[i];
			// A stored port of 0 or less shows as an empty box, which Save then reads as 110.
			tPort.Text = GlobalData.gPort[i] > 0 ? GlobalData.gPort[i].ToString() : "";
			tUser.Text = GlobalData.gAccount[i];
			tPassword.Text = GlobalData.gPassword[i];
			// An account never saved starts in use and active; one saved shows what is stored.
			bool blank = !GlobalData.gInUse[i] && (GlobalData.gServer[i] == null || GlobalData.gServer[i].Length == 0);
			// A slot with no server that is not in use shows both boxes ticked; a removed slot
			// that still has its server shows both unticked.
			ckInUse.Checked = blank || GlobalData.gInUse[i];
			ckActive.Checked = blank || GlobalData.gActive[i];
		}

		private void bSave_Click(object sender, System.EventArgs e)
		{
			int i = cbAccount.SelectedIndex;
			int port = 110;
			if (tServer.Text.Trim().Length == 0 || tUser.Text.Trim().Length == 0)
			{
				MessageBox.Show("Enter the POP3 server and the user name of the account.", "JustInbox - Account Setup");
				return;
			}
			// Port keeps 110 only for an empty box, because TryParse runs only on non-empty text;
			// "995" passes, while "0", "70000" or "abc" shows the message and nothing is stored.
			if (tPort.Text.Trim().Length > 0 && (!int.TryParse(tPort.Text.Trim(), out port) || port < 1 || port > 65535))
			{
				MessageBox.Show("The port must be a number from 1 to 65535, or empty for 110.", "JustInbox - Account Setup");
				return;
			}
			tPort.Text = port.ToString();
			GlobalData.gTitle[i] = tTitle.Text.Trim();
			GlobalData.gServer[i] = tServer.Text.Trim();
			GlobalData.gPort[i] = port;
			GlobalData.gAccount[i] = tUser.Text.Trim();
			// Unlike the other fields, the password is stored untrimmed, so spaces at either end
			// stay part of it.
			GlobalData.gPassword[i] = tPassword.Text;
			GlobalData.gInUse[i] = ckInUse.Checked;
			// The check reads every active account, so one not in use is never active.
			GlobalData.gActive[i] = ckActive.Checked && ckInUse.Checked;
			ckActive.Checked = GlobalData.gActive[i];
			setup.PutTitle(i, GlobalData.gTitle[i]);
			setup.PutServer(i, GlobalData.gServer[i]);
			setup.PutPort(i, port);
			setup.PutAccount(i, GlobalData.gAccount[i]);
			setup.PutPassword(i, GlobalData.gPassword[i]);
			setup.PutActive(i, GlobalData.gActive[i]);
			setup.PutInUse(i, GlobalData.gInUse[i]);
		}

		private void bRemove_Click(object sender, System.EventArgs e)
		{
			int i = cbAccount.SelectedIndex;
			// Title, server, port, user and password stay in GlobalData and in setup; only the
			// flags are cleared, so ticking In use and saving brings the slot back.
			GlobalData.gInUse[i] = false;
			GlobalData.gActive[i] = false;
			setup.PutInUse(i, false);
			setup.PutActive(i, false);
			ckInUse.Checked = false;
			ckActive.Checked = false;
		}
	}
}
