/*
 * A progress window for message deletion, whose public labels, bar and Done button are set by the
 * code that deletes. With no control box, Done is the only button that dismisses it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Progress of the deletions that DeleteUnwantedMail sends to the servers.
	/// </summary>
	public class DeleteForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ProgressBar dProgress;
		public System.Windows.Forms.Label dAccountName;
		public System.Windows.Forms.Label MsgTotal;
		public System.Windows.Forms.Label dMsgNo;
		public System.Windows.Forms.Button dDone;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;

		public DeleteForm()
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
			this.dProgress = new System.Windows.Forms.ProgressBar();
			this.dAccountName = new System.Windows.Forms.Label();
			this.MsgTotal = new System.Windows.Forms.Label();
			this.dMsgNo = new System.Windows.Forms.Label();
			this.dDone = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.Text = "Server:";
			// 
			// dAccountName
			// 
			this.dAccountName.Location = new System.Drawing.Point(112, 16);
			this.dAccountName.Name = "dAccountName";
			this.dAccountName.Size = new System.Drawing.Size(200, 16);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.Text = "To Delete:";
			// 
			// MsgTotal
			// 
			this.MsgTotal.Location = new System.Drawing.Point(112, 40);
			this.MsgTotal.Name = "MsgTotal";
			this.MsgTotal.Size = new System.Drawing.Size(64, 16);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.Text = "Deleting:";
			// 
			// dMsgNo
			// 
			this.dMsgNo.Location = new System.Drawing.Point(112, 64);
			this.dMsgNo.Name = "dMsgNo";
			this.dMsgNo.Size = new System.Drawing.Size(64, 16);
			// 
			// dProgress
			// 
			this.dProgress.Location = new System.Drawing.Point(16, 88);
			this.dProgress.Name = "dProgress";
			this.dProgress.Size = new System.Drawing.Size(296, 16);
			// 
			// dDone
			// 
			this.dDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dDone.Location = new System.Drawing.Point(126, 112);
			this.dDone.Name = "dDone";
			this.dDone.TabIndex = 0;
			this.dDone.Text = "&Done";
			this.dDone.Click += new System.EventHandler(this.dDone_Click);
			// 
			// DeleteForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 144);
			this.ControlBox = false;
			this.Controls.Add(this.dDone);
			this.Controls.Add(this.dProgress);
			this.Controls.Add(this.dMsgNo);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.MsgTotal);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dAccountName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DeleteForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Deleting Messages";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Done hides the form instead of closing it, so the single DeleteForm that MainForm builds
		/// in its constructor stays alive to be shown again on the next deletion.
		/// </summary>
		private void dDone_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}
	}
}
