/*
 * Shows a small borderless notice that mail from friends is waiting, and closes it ten seconds
 * after loading unless a button closes it first. OK and the timer only close the form, while "Stop
 * popping up" also sets GlobalData.gSuspendPopup. Open carries DialogResult.Yes, so when the form
 * is shown modally, clicking it closes the form and returns Yes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace JustInbox
{
	public class PopupFriend : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bSuspend;
		public System.Windows.Forms.Panel panelPopup;
		private System.Windows.Forms.Timer PopupTimer;
		private System.Windows.Forms.Button bPreview;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public PopupFriend()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ResourceManager Resources = new ResourceManager(typeof(PopupFriend));
			this.bPreview = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.bSuspend = new System.Windows.Forms.Button();
			this.panelPopup = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.PopupTimer = new System.Windows.Forms.Timer(this.components);
			this.panelPopup.SuspendLayout();
			this.SuspendLayout();
			// 
			// bPreview
			// 
			this.bPreview.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.bPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bPreview.Location = new System.Drawing.Point(96, 24);
			this.bPreview.Name = "bPreview";
			this.bPreview.Size = new System.Drawing.Size(72, 23);
			this.bPreview.TabIndex = 1;
			this.bPreview.Text = "Open";
			// 
			// bOK
			// 
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bOK.Location = new System.Drawing.Point(8, 24);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(72, 23);
			this.bOK.TabIndex = 0;
			this.bOK.Text = "OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 20);
			this.label1.TabIndex = 2;
			this.label1.Text = "Mail Waiting from Friends";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// bSuspend
			// 
			this.bSuspend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.bSuspend.Location = new System.Drawing.Point(8, 56);
			this.bSuspend.Name = "bSuspend";
			this.bSuspend.Size = new System.Drawing.Size(96, 23);
			this.bSuspend.TabIndex = 2;
			this.bSuspend.Text = "Stop popping up";
			this.bSuspend.Click += new System.EventHandler(this.bSuspend_Click);
			// 
			// panelPopup
			// 
			this.panelPopup.BackColor = System.Drawing.SystemColors.Info;
			this.panelPopup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPopup.Controls.Add(this.pictureBox1);
			this.panelPopup.Controls.Add(this.label1);
			this.panelPopup.Controls.Add(this.bSuspend);
			this.panelPopup.Controls.Add(this.bPreview);
			this.panelPopup.Controls.Add(this.bOK);
			this.panelPopup.Location = new System.Drawing.Point(0, 0);
			this.panelPopup.Name = "panelPopup";
			this.panelPopup.Size = new System.Drawing.Size(180, 100);
			this.panelPopup.TabIndex = 4;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(Resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(120, 56);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(24, 24);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			// 
			// PopupTimer
			// 
			this.PopupTimer.Tick += new System.EventHandler(this.PopupTimer_Tick);
			// 
			// PopupFriend
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(180, 100);
			this.ControlBox = false;
			this.Controls.Add(this.panelPopup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupFriend";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "PopupFriend";
			this.Load += new System.EventHandler(this.PopupFriend_Load);
			this.panelPopup.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void bOK_Click(object sender, System.EventArgs e)
		{
			PopupTimer.Enabled = false;
			this.Close();		
		}

		private void bSuspend_Click(object sender, System.EventArgs e)
		{
			GlobalData.gSuspendPopup = true;
			PopupTimer.Enabled = false;
			this.Close();
		}

		private void PopupFriend_Load(object sender, System.EventArgs e)
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			// Replaces the designer image with the embedded friend.png when the form loads.
			Stream myStream = myAssembly.GetManifestResourceStream("JustInbox.friend.png");
			Bitmap img = new Bitmap(myStream);
			pictureBox1.Image = img;
			// 10000 ms gives the ten-second display before the tick closes the form.
			PopupTimer.Interval = 10000;
			PopupTimer.Enabled= true;
		}

		private void PopupTimer_Tick(object sender, System.EventArgs e)
		{
			// The timer is stopped before closing so it cannot tick again on a closed form.
			PopupTimer.Enabled= false;
			this.Close();		
		}
	}
}
