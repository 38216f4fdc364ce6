/*
 * Lets the user pick a .wav file, try it and keep it. The chosen path stays in the read-only text
 * box until OK copies it into GlobalData.gFriendSoundPath. Load fills the box from that same
 * field, so reopening shows the last accepted path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// The sound played when mail from a friend is listed. OK puts the file into GlobalData,
	/// and the Friends OK saves it; Cancel leaves GlobalData as it was. The main window's
	/// Friend Sound box turns the sound on and off.
	/// </summary>
	public class SetSound : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// ReadOnly with TabStop off, so Browse is the only way to change the path.
		/// </summary>
		private System.Windows.Forms.TextBox tSoundPath;
		private System.Windows.Forms.Button bBrowse;
		private System.Windows.Forms.Button bTest;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.ComponentModel.Container components = null;

		public SetSound()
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
			this.tSoundPath = new System.Windows.Forms.TextBox();
			this.bBrowse = new System.Windows.Forms.Button();
			this.bTest = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(288, 16);
			this.label1.Text = "Sound played when mail from a Friend is listed:";
			// 
			// tSoundPath
			// 
			this.tSoundPath.Location = new System.Drawing.Point(16, 40);
			this.tSoundPath.Name = "tSoundPath";
			this.tSoundPath.ReadOnly = true;
			this.tSoundPath.Size = new System.Drawing.Size(288, 20);
			this.tSoundPath.TabStop = false;
			// 
			// bBrowse
			// 
			this.bBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bBrowse.Location = new System.Drawing.Point(144, 72);
			this.bBrowse.Name = "bBrowse";
			this.bBrowse.TabIndex = 0;
			this.bBrowse.Text = "&Browse...";
			this.bBrowse.Click += new System.EventHandler(this.bBrowse_Click);
			// 
			// bTest
			// 
			this.bTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bTest.Location = new System.Drawing.Point(229, 72);
			this.bTest.Name = "bTest";
			this.bTest.TabIndex = 1;
			this.bTest.Text = "&Test";
			this.bTest.Click += new System.EventHandler(this.bTest_Click);
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bOK.Location = new System.Drawing.Point(144, 112);
			this.bOK.Name = "bOK";
			this.bOK.TabIndex = 3;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bCancel.Location = new System.Drawing.Point(229, 112);
			this.bCancel.Name = "bCancel";
			this.bCancel.TabIndex = 4;
			this.bCancel.Text = "&Cancel";
			// 
			// SetSound
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(320, 148);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bTest);
			this.Controls.Add(this.bBrowse);
			this.Controls.Add(this.tSoundPath);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetSound";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Friends Sound";
			this.Load += new System.EventHandler(this.SetSound_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void SetSound_Load(object sender, System.EventArgs e)
		{
			tSoundPath.Text = GlobalData.gFriendSoundPath;
		}

		private void bBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog MyFileDialog = new OpenFileDialog();
			MyFileDialog.Filter = "Wave Files (*.wav)|*.wav";
			MyFileDialog.Title = "JustInbox - Choose a Sound";
			// If the dialog is cancelled, the box keeps its old path.
			if (MyFileDialog.ShowDialog() == DialogResult.OK)
			{
				tSoundPath.Text = MyFileDialog.FileName;
			}
			MyFileDialog.Dispose();
		}

		/// <summary>
		/// Plays whatever is in the box, even a path OK has not yet accepted.
		/// </summary>
		private void bTest_Click(object sender, System.EventArgs e)
		{
			// Play returns zero when the file cannot be played.
			if (setup.Play(tSoundPath.Text) == 0)
			{
				MessageBox.Show("Cannot play " + tSoundPath.Text, "JustInbox - Test Sound");
			}
		}

		/// <summary>
		/// bOK's DialogResult closes the dialog after this copy runs.
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			GlobalData.gFriendSoundPath = tSoundPath.Text;
		}
	}
}
