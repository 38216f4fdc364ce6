/*
 * Lets the user edit a list of sender addresses held in GlobalData, and set their text color,
 * sound and popup option. On load the form fills its sorted list box from the first gFriendsInUse
 * slots of gFriends. Add and Delete then change the list box, while the color and popup controls
 * write their GlobalData values at once. The OK button copies the list back, sets the count, and
 * writes seven values through FrnSer's static fields to FriendsVars.dat. Add refuses once the list
 * reaches gMaxFriends, which keeps the copy into the fixed-size gFriends array in range.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Text;

namespace JustInbox
{
	/// <summary>
	/// Summary description for Friends.
	/// </summary>
	public class Friends : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		public System.Windows.Forms.ListBox FriendsList;
		private System.Windows.Forms.Button bColor;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label lSample;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bSetSound;
		public System.Windows.Forms.CheckBox cBPopup;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.IContainer components;

		public Friends()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components such as the tooltip are released only on explicit disposal, not
			// when called from a finalizer.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Friends));
			this.button1 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.FriendsList = new System.Windows.Forms.ListBox();
			this.bColor = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lSample = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.bSetSound = new System.Windows.Forms.Button();
			this.cBPopup = new System.Windows.Forms.CheckBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(272, 216);
			this.button1.Name = "button1";
			this.button1.TabIndex = 1;
			this.button1.Text = "&Add...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(272, 184);
			this.button3.Name = "button3";
			this.button3.TabIndex = 2;
			this.button3.Text = "&Delete...";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button4
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(272, 280);
			this.button4.Name = "button4";
			this.button4.TabIndex = 0;
			this.button4.Text = "&OK";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// FriendsList
			// 
			this.FriendsList.HorizontalScrollbar = true;
			this.FriendsList.IntegralHeight = false;
			this.FriendsList.Location = new System.Drawing.Point(16, 56);
			this.FriendsList.Name = "FriendsList";
			this.FriendsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.FriendsList.Size = new System.Drawing.Size(232, 212);
			this.FriendsList.Sorted = true;
			this.FriendsList.TabIndex = 6;
			// 
			// bColor
			// 
			this.bColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.bColor.Location = new System.Drawing.Point(272, 120);
			this.bColor.Name = "bColor";
			this.bColor.TabIndex = 4;
			this.bColor.Text = "&Set Color...";
			this.toolTip1.SetToolTip(this.bColor, "Set color of text of Specified Senders on the Main Form.");
			this.bColor.Click += new System.EventHandler(this.bColor_Click);
			// 
			// lSample
			// 
			this.lSample.Location = new System.Drawing.Point(272, 96);
			this.lSample.Name = "lSample";
			this.lSample.Size = new System.Drawing.Size(80, 16);
			this.lSample.TabIndex = 8;
			this.lSample.Text = "Sample Color";
			this.lSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 16);
			this.label1.TabIndex = 9;
			this.label1.Text = "Senders to be recognized in the email \'From:\'";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bSetSound
			// 
			this.bSetSound.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bSetSound.Location = new System.Drawing.Point(272, 152);
			this.bSetSound.Name = "bSetSound";
			this.bSetSound.TabIndex = 3;
			this.bSetSound.Text = "Set Sound...";
			this.bSetSound.Click += new System.EventHandler(this.bSetSound_Click);
			// 
			// cBPopup
			// 
			this.cBPopup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cBPopup.Location = new System.Drawing.Point(32, 280);
			this.cBPopup.Name = "cBPopup";
			this.cBPopup.Size = new System.Drawing.Size(200, 24);
			this.cBPopup.TabIndex = 5;
			this.cBPopup.Text = "Show Popup for Friends";
			this.cBPopup.CheckedChanged += new System.EventHandler(this.cBPopup_CheckedChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(296, 24);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 10;
			this.pictureBox1.TabStop = false;
			// 
			// Friends
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 312);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.cBPopup);
			this.Controls.Add(this.bSetSound);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lSample);
			this.Controls.Add(this.bColor);
			this.Controls.Add(this.FriendsList);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "Friends";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Specified Senders (Friends)";
			this.Load += new System.EventHandler(this.Friends_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void button5_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Friends_Load(object sender, System.EventArgs e)
		{
			// The sample label shows the current global color, so the user sees it before picking
			// a new one.
			lSample.ForeColor = GlobalData.gFriendsTextColor;
			// Setting Checked raises cBPopup_CheckedChanged, which writes this same value back to
			// gShowFriendPopup.
			if (GlobalData.gShowFriendPopup)
			{
				cBPopup.Checked = true;
			}
			else
			{
				cBPopup.Checked = false;
			}
			FriendsList.Items.Clear();
			if (GlobalData.gFriendsInUse == 0)
			{
				return;
			}
			// Only the first gFriendsInUse slots are read. Because the list box is sorted, display
			// order can differ from array order, and OK later writes the sorted order back.
			for(int i = 0; i < GlobalData.gFriendsInUse; i++)
			{
				FriendsList.Items.Add(GlobalData.gFriends[i]);
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			StringBuilder strBuild;
			// The limit is the list box count, not gFriendsInUse. Stopping at gMaxFriends (50)
			// means at most 50 items can reach the later CopyTo into the 50-slot gFriends array.
			if(FriendsList.Items.Count >= GlobalData.gMaxFriends)
			{
				strBuild = new StringBuilder();
				strBuild.Append("All storage for Specified Senders is in use.");
				strBuild.Append (GlobalData.CRLF + GlobalData.CRLF);
				strBuild.Append("Try deleting an outdated item to make room.");
				MessageBox.Show(strBuild.ToString(), 
					"JustInbox - Storage Full");
				return;
			}
			AddFriend fForm = new AddFriend();
			fForm.ShowDialog();
			if (fForm.DialogResult == DialogResult.OK)
			{
				// Empty text adds nothing. Text of only spaces has a nonzero length and is added
				// as typed.
				if(fForm.AddAddress.Text.Length == 0)
				{
					fForm.Dispose();
					return;
				}
				FriendsList.Items.Add(fForm.AddAddress.Text);
			}
			else if (fForm.DialogResult == DialogResult.Cancel)
			{
				MessageBox.Show("Addition Cancelled");
			}
			fForm.Dispose();
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected.
			if(FriendsList.SelectedIndex == -1)
			{
				MessageBox.Show("Select an Item to Delete!", 
					"JustInbox - Delete Item");
				return;
			}
			DialogResult result;
			StringBuilder strBuild = new StringBuilder();
			strBuild.Append("Please confirm that you wish ");
			strBuild.Append("to delete the selected Item(s).");
			result = MessageBox.Show(strBuild.ToString(),
				"JustInbox - Delete Item",
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Warning);
			if (result == DialogResult.Cancel)
			{
				return;
			}
			// The list allows several selections, and each removal shrinks SelectedItems, so the
			// loop always removes entry 0. With three items selected it runs three times.
			while (FriendsList.SelectedItems.Count > 0)
			{
				FriendsList.Items.Remove(FriendsList.SelectedItems[0]);
			}
			Application.DoEvents();
			// The remaining items overwrite the front of gFriends. gFriendsInUse is not changed
			// here and slots past the new count keep their old strings, until OK sets the count
			// from the list.
			FriendsList.Items.CopyTo(GlobalData.gFriends, 0);
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			// A null or empty sound path is replaced with the dummy path and sound is turned off,
			// so the saved path is neither null nor empty.
			if(GlobalData.gFriendSoundPath == null)
			{
				GlobalData.gFriendsSound = false;
				GlobalData.gFriendSoundPath = GlobalData.gDummySoundPath;
			}
			GlobalData.gFriendsInUse = FriendsList.Items.Count;
			// A list of n items fills slots 0 to n-1, and later slots are left as they were.
			FriendsList.Items.CopyTo(
				GlobalData.gFriends, 0);
			string filePath;
			// FileMode.Create replaces any existing file of this name in the options folder.
			filePath = GlobalData.gOptionsPath + "\\FriendsVars.dat";
			if(GlobalData.gFriendSoundPath == "")
			{
				GlobalData.gFriendSoundPath = GlobalData.gDummySoundPath;
				GlobalData.gFriendsSound = false;
			}
			if (cBPopup.Checked)
			{
				GlobalData.gShowFriendPopup = true;
			}
			else
			{
				GlobalData.gShowFriendPopup = false;
			}
			// The FrnSer statics only stage the values. Each one is serialized on its own, not as
			// an FrnSer object.
			FrnSer.fFriendsIcon = GlobalData.gFriendsIcon;
			FrnSer.fFriendsInUse = GlobalData.gFriendsInUse;
			FrnSer.fFriendsTextColor = GlobalData.gFriendsTextColor;
			FrnSer.fFriends = GlobalData.gFriends;
			FrnSer.fFriendsSound = GlobalData.gFriendsSound;
			FrnSer.fFriendsSoundPath = GlobalData.gFriendSoundPath;
			FrnSer.fShowFriendPopup = GlobalData.gShowFriendPopup;
			IFormatter formatter = new BinaryFormatter();
			Stream stream = new FileStream(
				filePath,
				FileMode.Create,
				FileAccess.Write,
				FileShare.None);
				// The write order (count, icon, color, array, sound flag, path, popup flag) is the
				// file layout, and a reader must deserialize in this same order. The whole
				// gFriends array is written, including slots past the count.
				formatter.Serialize(stream, FrnSer.fFriendsInUse); 	
				formatter.Serialize(stream, FrnSer.fFriendsIcon);
				formatter.Serialize(stream, FrnSer.fFriendsTextColor); 
				formatter.Serialize(stream, FrnSer.fFriends);
				formatter.Serialize(stream, FrnSer.fFriendsSound); 
				formatter.Serialize(stream, FrnSer.fFriendsSoundPath);
				formatter.Serialize(stream, FrnSer.fShowFriendPopup);
			stream.Close();
			this.Close();
		}

		private void bColor_Click(object sender, System.EventArgs e)
		{
			Color color;
			ColorDialog myColorDialog = new ColorDialog();
			// Only the basic colors are offered. Starting from the current global color means OK
			// without a change keeps it.
			myColorDialog.AllowFullOpen = false;
			myColorDialog.ShowHelp = true;
			myColorDialog.Color = GlobalData.gFriendsTextColor;
			if (myColorDialog.ShowDialog() == DialogResult.OK)
			{
				color = myColorDialog.Color;
				this.lSample.ForeColor=color;
				// The global changes at once, but it reaches the file only when OK is pressed.
				GlobalData.gFriendsTextColor = color;
			}
		}

		private void hScrollBar1_Scroll(object sender, 
			System.Windows.Forms.ScrollEventArgs e)
		{
		}

		private void bSetSound_Click(object sender, System.EventArgs e)
		{
			SetSound tSForm = new SetSound();
			tSForm.ShowDialog();
		}

		private void cBPopup_CheckedChanged(object sender, System.EventArgs e)
		{
			// The global follows every change of the box, but the file is written only by OK.
			if (cBPopup.Checked)
			{
				GlobalData.gShowFriendPopup = true;
			}
			else
			{
				GlobalData.gShowFriendPopup = false;
			}

		}
	}

	/// <summary>
	/// All its fields are static and act as a staging area that the OK handler fills and then
	/// serializes field by field.
	/// </summary>
	[Serializable]
	public class FrnSer
	{
		public FrnSer()
		{
		}
		public static int fFriendsInUse = 0;
		public static Color fFriendsTextColor = Color.Black;
		public static int fFriendsIcon = 1;
		public static string[] fFriends;
		public static bool fFriendsSound;
		public static string fFriendsSoundPath;
		public static bool fShowFriendPopup;
	}
}
