/*
 * A read-only preview of a message; the Header button swaps it with that message's header, taken
 * from GlobalData.gHeader at gHeaderIndex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Preview of the first lines of a message. Header shows the message header when it was kept.
	/// </summary>
	public class LVMsg : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox textLV;
		private System.Windows.Forms.Button bHeader;
		private System.Windows.Forms.Button bClose;
		private System.ComponentModel.Container components = null;
		private string MsgText;
		private bool HeaderShown = false;

		public LVMsg()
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
			this.textLV = new System.Windows.Forms.TextBox();
			this.bHeader = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textLV
			// 
			this.textLV.Location = new System.Drawing.Point(8, 8);
			this.textLV.Multiline = true;
			this.textLV.Name = "textLV";
			this.textLV.ReadOnly = true;
			this.textLV.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textLV.Size = new System.Drawing.Size(560, 344);
			this.textLV.TabIndex = 2;
			// 
			// bHeader
			// 
			this.bHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bHeader.Location = new System.Drawing.Point(408, 360);
			this.bHeader.Name = "bHeader";
			this.bHeader.TabIndex = 1;
			this.bHeader.Text = "&Header";
			this.bHeader.Click += new System.EventHandler(this.bHeader_Click);
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bClose.Location = new System.Drawing.Point(493, 360);
			this.bClose.Name = "bClose";
			this.bClose.TabIndex = 0;
			this.bClose.Text = "&Close";
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// LVMsg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(576, 392);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.bHeader);
			this.Controls.Add(this.textLV);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LVMsg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Message Preview";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Does nothing unless headers are kept. On the first press the preview text is saved in
		/// MsgText before the header replaces it, and the next press puts it back, so the button
		/// caption alternates Header, Text, Header.
		/// </summary>
		private void bHeader_Click(object sender, System.EventArgs e)
		{
			if (!GlobalData.gShowHeaderFlag)
			{
				return;
			}
			if (HeaderShown)
			{
				textLV.Text = MsgText;
				bHeader.Text = "&Header";
			}
			else
			{
				MsgText = textLV.Text;
				textLV.Text = GlobalData.gHeader[GlobalData.gHeaderIndex];
				bHeader.Text = "&Text";
			}
			HeaderShown = !HeaderShown;
		}

		private void bClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
