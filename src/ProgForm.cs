/*
 * A fixed dialog with no close box: callers write straight into its public labels and progress
 * bar, and its two buttons only raise shared flags in GlobalData. Nothing in the class closes the
 * form, so the code that shows it must close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Progress of a mail check. POP3 shows it while it reads the accounts; Cancel and
	/// Skip account set the flags that POP3 checks.
	/// </summary>
	public class ProgForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// These controls are public so the code running the check can set their Text and Visible
		/// values directly.
		/// </summary>
		public System.Windows.Forms.Label msgName;
		public System.Windows.Forms.Label acntName;
		public System.Windows.Forms.Label Server;
		public System.Windows.Forms.Label msgTotal;
		public System.Windows.Forms.ProgressBar progBar1;
		public System.Windows.Forms.Button stepButton;
		public System.Windows.Forms.Label lActive;
		public System.Windows.Forms.Label acntText;
		public System.Windows.Forms.Label serverName;
		/// <summary>
		/// Starts hidden, as ConnectedLabel does; showing it is left to the caller.
		/// </summary>
		public System.Windows.Forms.Label ConnectLabel;
		public System.Windows.Forms.Label ConnectedLabel;
		public System.Windows.Forms.Label Total;
		public System.Windows.Forms.Label msgText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bCancel;
		private System.ComponentModel.Container components = null;

		public ProgForm()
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
			this.lActive = new System.Windows.Forms.Label();
			this.acntName = new System.Windows.Forms.Label();
			this.acntText = new System.Windows.Forms.Label();
			this.Server = new System.Windows.Forms.Label();
			this.serverName = new System.Windows.Forms.Label();
			this.msgTotal = new System.Windows.Forms.Label();
			this.Total = new System.Windows.Forms.Label();
			this.msgName = new System.Windows.Forms.Label();
			this.msgText = new System.Windows.Forms.Label();
			this.ConnectLabel = new System.Windows.Forms.Label();
			this.ConnectedLabel = new System.Windows.Forms.Label();
			this.progBar1 = new System.Windows.Forms.ProgressBar();
			this.stepButton = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.Text = "Active Accounts: ";
			// 
			// lActive
			// 
			this.lActive.Location = new System.Drawing.Point(136, 12);
			this.lActive.Name = "lActive";
			this.lActive.Size = new System.Drawing.Size(48, 16);
			// 
			// acntName
			// 
			this.acntName.Location = new System.Drawing.Point(16, 32);
			this.acntName.Name = "acntName";
			this.acntName.Size = new System.Drawing.Size(120, 16);
			// 
			// acntText
			// 
			this.acntText.Location = new System.Drawing.Point(136, 32);
			this.acntText.Name = "acntText";
			this.acntText.Size = new System.Drawing.Size(200, 16);
			// 
			// Server
			// 
			this.Server.Location = new System.Drawing.Point(16, 52);
			this.Server.Name = "Server";
			this.Server.Size = new System.Drawing.Size(120, 16);
			// 
			// serverName
			// 
			this.serverName.Location = new System.Drawing.Point(136, 52);
			this.serverName.Name = "serverName";
			this.serverName.Size = new System.Drawing.Size(200, 16);
			// 
			// msgTotal
			// 
			this.msgTotal.Location = new System.Drawing.Point(16, 72);
			this.msgTotal.Name = "msgTotal";
			this.msgTotal.Size = new System.Drawing.Size(120, 16);
			// 
			// Total
			// 
			this.Total.Location = new System.Drawing.Point(136, 72);
			this.Total.Name = "Total";
			this.Total.Size = new System.Drawing.Size(64, 16);
			// 
			// msgName
			// 
			this.msgName.Location = new System.Drawing.Point(16, 92);
			this.msgName.Name = "msgName";
			this.msgName.Size = new System.Drawing.Size(120, 16);
			// 
			// msgText
			// 
			this.msgText.Location = new System.Drawing.Point(136, 92);
			this.msgText.Name = "msgText";
			this.msgText.Size = new System.Drawing.Size(64, 16);
			// 
			// ConnectLabel
			// 
			this.ConnectLabel.ForeColor = System.Drawing.Color.Red;
			this.ConnectLabel.Location = new System.Drawing.Point(224, 72);
			this.ConnectLabel.Name = "ConnectLabel";
			this.ConnectLabel.Size = new System.Drawing.Size(112, 16);
			this.ConnectLabel.Text = "Connecting...";
			this.ConnectLabel.Visible = false;
			// 
			// ConnectedLabel
			// 
			this.ConnectedLabel.ForeColor = System.Drawing.Color.Green;
			this.ConnectedLabel.Location = new System.Drawing.Point(224, 92);
			this.ConnectedLabel.Name = "ConnectedLabel";
			this.ConnectedLabel.Size = new System.Drawing.Size(112, 16);
			this.ConnectedLabel.Text = "Connected";
			this.ConnectedLabel.Visible = false;
			// 
			// progBar1
			// 
			this.progBar1.Location = new System.Drawing.Point(16, 116);
			this.progBar1.Name = "progBar1";
			this.progBar1.Size = new System.Drawing.Size(320, 16);
			// 
			// stepButton
			// 
			this.stepButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.stepButton.Location = new System.Drawing.Point(80, 144);
			this.stepButton.Name = "stepButton";
			this.stepButton.Size = new System.Drawing.Size(96, 23);
			this.stepButton.TabIndex = 1;
			this.stepButton.Text = "&Skip account";
			this.stepButton.Click += new System.EventHandler(this.stepButton_Click);
			// 
			// bCancel
			// 
			this.bCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bCancel.Location = new System.Drawing.Point(184, 144);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(96, 23);
			this.bCancel.TabIndex = 0;
			this.bCancel.Text = "&Cancel";
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
			// 
			// ProgForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 180);
			this.ControlBox = false;
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.stepButton);
			this.Controls.Add(this.progBar1);
			this.Controls.Add(this.ConnectedLabel);
			this.Controls.Add(this.ConnectLabel);
			this.Controls.Add(this.msgText);
			this.Controls.Add(this.msgName);
			this.Controls.Add(this.Total);
			this.Controls.Add(this.msgTotal);
			this.Controls.Add(this.serverName);
			this.Controls.Add(this.Server);
			this.Controls.Add(this.acntText);
			this.Controls.Add(this.acntName);
			this.Controls.Add(this.lActive);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only sets the flag to true; nothing here clears it for the next account.
		/// </summary>
		private void stepButton_Click(object sender, System.EventArgs e)
		{
			GlobalData.gProgressStep = true;
		}

		/// <summary>
		/// No DialogResult is set, so this click leaves the form open.
		/// </summary>
		private void bCancel_Click(object sender, System.EventArgs e)
		{
			GlobalData.gProgressCancel = true;
		}
	}
}
