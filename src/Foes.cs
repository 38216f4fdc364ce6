/*
 * Edits the list of junk mail identifiers that is kept in the GlobalData arrays, using a sorted
 * checked list. On load, the list is filled from the first gFoesInUse entries of gFoes and
 * gFoesSelectFlag. Add and Delete change both the list and those arrays, and both reset the hit
 * counts. OK copies the list back into the arrays. It then writes the count, icon, text color,
 * identifiers and flags, in that order, to FoesVars.dat under gOptionsPath through FoeSer's static
 * fields, and closes the form. Set Color changes gFoesTextColor and the sample label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Runtime;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace JustInbox
{
	/// <summary>
	///  Form Class Foes - Form to accept entry of User Junk Mail Identifiers
	/// </summary>
	public class Foes : System.Windows.Forms.Form
	{
		public Foes()
		{
			InitializeComponent();
			
		//	Constructor for the Class
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Foes));
			this.bAdd = new System.Windows.Forms.Button();
			this.bDelete = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.bSetColor = new System.Windows.Forms.Button();
			this.bHits = new System.Windows.Forms.Button();
			this.JunkList = new System.Windows.Forms.CheckedListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lSample = new System.Windows.Forms.Label();
			this.JunkText = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			this.bAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bAdd.Location = new System.Drawing.Point(288, 208);
			this.bAdd.Name = "bAdd";
			this.bAdd.TabIndex = 2;
			this.bAdd.Text = "&Add...";
			this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
			this.bDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bDelete.Location = new System.Drawing.Point(288, 240);
			this.bDelete.Name = "bDelete";
			this.bDelete.TabIndex = 1;
			this.bDelete.Text = "&Delete...";
			this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bOK.Location = new System.Drawing.Point(288, 272);
			this.bOK.Name = "bOK";
			this.bOK.TabIndex = 0;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label1.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(344, 32);
			this.label1.TabIndex = 5;
			this.label1.Text = "Checked Items will be selected for Deletion.  If JustInbox is running in Auto mode, these selected Items will be automatically deleted.";
			this.bSetColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bSetColor.ForeColor = System.Drawing.Color.Black;
			this.bSetColor.Location = new System.Drawing.Point(288, 144);
			this.bSetColor.Name = "bSetColor";
			this.bSetColor.TabIndex = 4;
			this.bSetColor.Text = "&Set Color...";
			this.toolTip1.SetToolTip(this.bSetColor, "Set color of the text of Junk messages on the main form.");
			this.bSetColor.Click += new System.EventHandler(this.bSetColor_Click);
			this.bHits.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bHits.Location = new System.Drawing.Point(288, 176);
			this.bHits.Name = "bHits";
			this.bHits.TabIndex = 3;
			this.bHits.Text = "&View Hits...";
			this.toolTip1.SetToolTip(this.bHits, "View relative hit rate of all junk mail identifiers.");
			this.bHits.Click += new System.EventHandler(this.bHits_Click);
			this.JunkList.CheckOnClick = true;
			this.JunkList.HorizontalScrollbar = true;
			this.JunkList.Location = new System.Drawing.Point(16, 104);
			this.JunkList.Name = "JunkList";
			this.JunkList.Size = new System.Drawing.Size(248, 184);
			this.JunkList.Sorted = true;
			this.JunkList.TabIndex = 5;
			this.JunkList.SelectedIndexChanged += new System.EventHandler(this.JunkList_SelectedIndexChanged);
			this.label2.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
			this.label2.Location = new System.Drawing.Point(16, 304);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(344, 16);
			this.label2.TabIndex = 8;
			this.label2.Text = "Note that adding or deleting Identifiers clears the Hits statistics.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lSample.Location = new System.Drawing.Point(280, 112);
			this.lSample.Name = "lSample";
			this.lSample.Size = new System.Drawing.Size(88, 23);
			this.lSample.TabIndex = 9;
			this.lSample.Text = "Sample Color";
			this.lSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.JunkText.BackColor = System.Drawing.SystemColors.Control;
			this.JunkText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.JunkText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.JunkText.ForeColor = System.Drawing.Color.Red;
			this.JunkText.Location = new System.Drawing.Point(16, 64);
			this.JunkText.Multiline = true;
			this.JunkText.Name = "JunkText";
			this.JunkText.ReadOnly = true;
			this.JunkText.Size = new System.Drawing.Size(208, 32);
			this.JunkText.TabIndex = 10;
			this.JunkText.Text = "Junk Mail Test is Disabled - See\'Options\' to Enable.";
			this.JunkText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(304, 64);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 11;
			this.pictureBox1.TabStop = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 328);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.JunkText);
			this.Controls.Add(this.lSample);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.bHits);
			this.Controls.Add(this.bSetColor);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bDelete);
			this.Controls.Add(this.bAdd);
			this.Controls.Add(this.JunkList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Foes";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Enter Junk Mail Identifiers";
			this.Load += new System.EventHandler(this.Foes_Load);
			this.ResumeLayout(false);

		}

		private void JunkList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void bAdd_Click(object sender, System.EventArgs e)
		{
			// Check to see if we have storage for more Identifiers
			//
			int i; StringBuilder sb1;
			// gMaxFoes is the capacity checked here before a new identifier is written into gFoes
			// at index gFoesInUse.
			if(JunkList.Items.Count >= GlobalData.gMaxFoes)
			{
				sb1 = new StringBuilder();
				sb1.Append("All storage for Junk Mail Identifiers is in use.");
				sb1.Append(GlobalData.CRLF + GlobalData.CRLF);
				sb1.Append("Try deleting an outdated item to make room.");
				MessageBox.Show(sb1.ToString(), "JustInbox - Storage Full");
				return;
			}
			//
			// Call AddFoes form to get entry from the User
			//
			AddFoes MyAddFoesDialogBox = new AddFoes();
			MyAddFoesDialogBox.ShowDialog();
			if(MyAddFoesDialogBox.DialogResult == DialogResult.OK)
			{
				// An empty entry confirmed with OK is dropped without a message, and nothing is
				// added.
				if (MyAddFoesDialogBox.tAddFoe.Text.Length == 0)
				{
					MyAddFoesDialogBox.Dispose();
					return;
				}
				// The new item starts checked. Because the list is sorted, its position may differ
				// from the array slot it gets at gFoesInUse. Its select flag is only set when OK
				// or Delete recopies the arrays from the list.
				JunkList.Items.Add(MyAddFoesDialogBox.tAddFoe.Text, true);
				//
				GlobalData.gFoes[GlobalData.gFoesInUse] = MyAddFoesDialogBox.tAddFoe.Text;
				GlobalData.gFoesInUse++;
				// Adding an identifier zeroes the hit count of every slot in use, as label2 warns
				// the user.
				for (i = 0; i < GlobalData.gFoesInUse; i++)
				{
					GlobalData.gFoeHits[i] = 0;
				}
			}
			else if (MyAddFoesDialogBox.DialogResult == DialogResult.Cancel)
			{
				MessageBox.Show("Addition Cancelled");
			}
			MyAddFoesDialogBox.Dispose();
			return;
		}

		private void bCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void bDelete_Click(object sender, System.EventArgs e)
		{
			int i;
			//
			if (JunkList.SelectedIndex == -1)
			{
				MessageBox.Show("Select an Item to Delete!", "JustInbox - Delete Item");
				return;
			}
			// Ok, Confirm the Deletion
			DialogResult result1;
			StringBuilder sb2 = new StringBuilder();
			sb2.Append("Please confirm that you wish ");
			sb2.Append("to delete the selected Item(s).");
			
			result1 = MessageBox.Show(sb2.ToString(), "JustInbox - Delete Item", 
				  						MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			if (result1 == System.Windows.Forms.DialogResult.Cancel)
			{
				return;
			}
			//
			// Remove the selected Item and reload the arrays
			//
			JunkList.Items.Remove(JunkList.SelectedItem);
			// Only the single selected item is removed, even if others are checked. The count,
			// identifiers and flags are then rebuilt from the list in sorted order. Slots past the
			// new count keep their old contents.
			GlobalData.gFoesInUse = JunkList.Items.Count;
			JunkList.Items.CopyTo(GlobalData.gFoes, 0);
			for (i = 0; i <= JunkList.Items.Count - 1; i++)
			{
				if (JunkList.GetItemChecked(i))
				{
					GlobalData.gFoesSelectFlag[i] = true;
				}
				else
				{
					GlobalData.gFoesSelectFlag[i] = false;
				}
			}
			Application.DoEvents();
			//
			// Clear the Hits statistics
			//
			for (i = 0; i < GlobalData.gFoesInUse; i++)
			{
				GlobalData.gFoeHits[i] = 0;
			}
			return;
		}
		
		private void bSetColor_Click(object sender, System.EventArgs e)
		{
			// Let the User choose a display color for Junk messages
			Color MyColor;

			ColorDialog MyDialogBox = new ColorDialog();

			// Keeps the user from selecting a custom color.
			MyDialogBox.AllowFullOpen = false;
  
			// Shows the Help button.
			MyDialogBox.ShowHelp = true;
			// The dialog opens on the current color. Cancelling leaves gFoesTextColor and the
			// sample label unchanged.
			MyDialogBox.Color=GlobalData.gFoesTextColor;

			// Update the sample color if the user clicks OK 
			if (MyDialogBox.ShowDialog() == DialogResult.OK)
			{
				MyColor = MyDialogBox.Color;
				lSample.ForeColor=MyColor;
				GlobalData.gFoesTextColor = MyColor;
			}
			return;
		}

		private void Foes_Load(object sender, System.EventArgs e)
		{
			lSample.ForeColor=GlobalData.gFoesTextColor;
			//
			if(GlobalData.gJunkTest)
			{
				// The disabled warning is shown only when gJunkTest is false.
				JunkText.Visible=false;
			}
			else
			{
				JunkText.Visible=true;
			}
			//
			//  Load certain Strings into List/Combo Boxes
			//
			if(!GlobalData.gExistingFoes)
			{
				// A false gExistingFoes clears the list before loading. A true gExistingFoes with
				// a count of zero skips loading entirely.
				JunkList.Items.Clear();
			}
			else if(GlobalData.gFoesInUse == 0)
			{
				return;
			}
			int i1;
			for(i1 = 0; i1 < GlobalData.gFoesInUse; i1++)
			{
				JunkList.Items.Add(GlobalData.gFoes[i1]);
				// The list is sorted, so an added item may not sit at index i1. The check state is
				// therefore set at the index IndexOf finds, and with duplicate text that is the
				// first match.
				JunkList.SetItemChecked(JunkList.Items.IndexOf(GlobalData.gFoes[i1]), GlobalData.gFoesSelectFlag[i1]);
			}
			return;
		}

		private void bOK_Click(object sender, System.EventArgs e)
		{
			int i1;
			//
			// reload the arrays
			//
			GlobalData.gFoesInUse = JunkList.Items.Count;
			// CopyTo fills gFoes from index 0 in display order. The loop below then stores each
			// item's check state at the same index.
			JunkList.Items.CopyTo(GlobalData.gFoes, 0);	
			for (i1 = 0; i1 <= JunkList.Items.Count - 1; i1 ++) 
			{
				if (JunkList.GetItemChecked(i1))
				{
					GlobalData.gFoesSelectFlag[i1] = true;
				}
				else
				{
					GlobalData.gFoesSelectFlag[i1] = false;
				}
			}
			//
			// Now save to a dat file
			//
			string filePath = GlobalData.gOptionsPath + "\\FoesVars.dat";
			//
			FoeSer.fFoesIcon = GlobalData.gFoesIcon;
			FoeSer.fFoesInUse = GlobalData.gFoesInUse;
			FoeSer.fFoesTextColor = GlobalData.gFoesTextColor;
			FoeSer.fFoes = GlobalData.gFoes;
			FoeSer.fFoesSelectFlag = GlobalData.gFoesSelectFlag;
			
			// Five values are serialized one after another into one stream, so a reader must
			// deserialize them in this order: count, icon, color, identifier array, flag array.
			// FileMode.Create replaces any existing file.
			IFormatter formatter = new BinaryFormatter();
			FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
			formatter.Serialize(fileStream, FoeSer.fFoesInUse);
			formatter.Serialize(fileStream, FoeSer.fFoesIcon);
			formatter.Serialize(fileStream, FoeSer.fFoesTextColor);
			formatter.Serialize(fileStream, FoeSer.fFoes);
			formatter.Serialize(fileStream, FoeSer.fFoesSelectFlag);
			fileStream.Close();
			//
			Close();
			return;
		}

		private void bHits_Click(object sender, System.EventArgs e)
		{
			//  Open another form to display hits
			//
			ViewHits MyHitsDialogBox = new ViewHits();
			MyHitsDialogBox.ShowDialog();
		}

		
		
		public Button bAdd;
		private Button bDelete;
		private Button bOK;
		private Label label1;
		public Button bSetColor;
		private Button bHits;
		public CheckedListBox JunkList;
		private Label label2;
		private ToolTip toolTip1;
		private Label lSample;
		private TextBox JunkText;
		private PictureBox pictureBox1;
		private System.ComponentModel.IContainer components;
 	}

}
