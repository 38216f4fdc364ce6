/*
 * Load walks every slot below GlobalData.gMaxAccount and adds a checkbox row for each slot in use,
 * tagging the row with its slot index. It also fills the four total labels. OK uses those tags to
 * write each box back to its slot, both in GlobalData.gActive and through setup.PutActive, then
 * closes with OK. Cancel closes without writing, so any boxes changed before it are dropped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Lists the accounts in use with their Active boxes, and the totals kept between runs.
	/// OK stores the Active boxes; the check reads only the active accounts.
	/// </summary>
	public class StatusForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lvAccounts;
		private System.Windows.Forms.ColumnHeader chTitle;
		private System.Windows.Forms.ColumnHeader chServer;
		private System.Windows.Forms.ColumnHeader chUser;
		private System.Windows.Forms.GroupBox gbTotals;
		private System.Windows.Forms.Label lDownloads;
		private System.Windows.Forms.Label lDelMan;
		private System.Windows.Forms.Label lDelAuto;
		private System.Windows.Forms.Label lDelItems;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.ComponentModel.Container components = null;

		public StatusForm()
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
			this.lvAccounts = new System.Windows.Forms.ListView();
			this.chTitle = new System.Windows.Forms.ColumnHeader();
			this.chServer = new System.Windows.Forms.ColumnHeader();
			this.chUser = new System.Windows.Forms.ColumnHeader();
			this.gbTotals = new System.Windows.Forms.GroupBox();
			this.lDownloads = new System.Windows.Forms.Label();
			this.lDelMan = new System.Windows.Forms.Label();
			this.lDelAuto = new System.Windows.Forms.Label();
			this.lDelItems = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.gbTotals.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(424, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Checked accounts are Active: only they are examined for mail.";
			// 
			// lvAccounts
			// 
			this.lvAccounts.CheckBoxes = true;
			this.lvAccounts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.chTitle,
				this.chServer,
				this.chUser});
			this.lvAccounts.FullRowSelect = true;
			this.lvAccounts.Location = new System.Drawing.Point(16, 32);
			this.lvAccounts.Name = "lvAccounts";
			this.lvAccounts.Size = new System.Drawing.Size(424, 176);
			this.lvAccounts.TabIndex = 0;
			this.lvAccounts.View = System.Windows.Forms.View.Details;
			// 
			// chTitle
			// 
			this.chTitle.Text = "Title (Active)";
			this.chTitle.Width = 136;
			// 
			// chServer
			// 
			this.chServer.Text = "Server";
			this.chServer.Width = 144;
			// 
			// chUser
			// 
			this.chUser.Text = "User";
			this.chUser.Width = 120;
			// 
			// gbTotals
			// 
			this.gbTotals.Controls.Add(this.lDownloads);
			this.gbTotals.Controls.Add(this.lDelMan);
			this.gbTotals.Controls.Add(this.lDelAuto);
			this.gbTotals.Controls.Add(this.lDelItems);
			this.gbTotals.Location = new System.Drawing.Point(16, 216);
			this.gbTotals.Name = "gbTotals";
			this.gbTotals.Size = new System.Drawing.Size(424, 64);
			this.gbTotals.TabIndex = 3;
			this.gbTotals.TabStop = false;
			this.gbTotals.Text = "Totals";
			// 
			// lDownloads
			// 
			this.lDownloads.Location = new System.Drawing.Point(12, 18);
			this.lDownloads.Name = "lDownloads";
			this.lDownloads.Size = new System.Drawing.Size(200, 16);
			this.lDownloads.TabIndex = 0;
			// 
			// lDelMan
			// 
			this.lDelMan.Location = new System.Drawing.Point(216, 18);
			this.lDelMan.Name = "lDelMan";
			this.lDelMan.Size = new System.Drawing.Size(200, 16);
			this.lDelMan.TabIndex = 1;
			// 
			// lDelAuto
			// 
			this.lDelAuto.Location = new System.Drawing.Point(12, 40);
			this.lDelAuto.Name = "lDelAuto";
			this.lDelAuto.Size = new System.Drawing.Size(200, 16);
			this.lDelAuto.TabIndex = 2;
			// 
			// lDelItems
			// 
			this.lDelItems.Location = new System.Drawing.Point(216, 40);
			this.lDelItems.Name = "lDelItems";
			this.lDelItems.Size = new System.Drawing.Size(200, 16);
			this.lDelItems.TabIndex = 3;
			// 
			// bOK
			// 
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bOK.Location = new System.Drawing.Point(284, 292);
			this.bOK.Name = "bOK";
			this.bOK.TabIndex = 1;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bCancel.Location = new System.Drawing.Point(365, 292);
			this.bCancel.Name = "bCancel";
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "&Cancel";
			// 
			// StatusForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(456, 328);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.gbTotals);
			this.Controls.Add(this.lvAccounts);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StatusForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Account Status";
			this.Load += new System.EventHandler(this.StatusForm_Load);
			this.gbTotals.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void StatusForm_Load(object sender, System.EventArgs e)
		{
			for (int i = 0; i < GlobalData.gMaxAccount; i++)
			{
				if (GlobalData.gInUse[i])
				{
					ListViewItem item = new ListViewItem(GlobalData.gTitle[i]);
					item.SubItems.Add(GlobalData.gServer[i]);
					item.SubItems.Add(GlobalData.gAccount[i]);
					item.Checked = GlobalData.gActive[i];
					// Row order is not slot order: if only slots 0 and 2 are in use, rows 0 and 1
					// carry tags 0 and 2.
					item.Tag = i;
					lvAccounts.Items.Add(item);
				}
			}
			lDownloads.Text = "Messages examined: " + GlobalData.gTotDownloads;
			lDelMan.Text = "Deleted by hand: " + GlobalData.gTotDelMan;
			lDelAuto.Text = "Deleted automatically: " + GlobalData.gTotDelAuto;
			lDelItems.Text = "Deleted from the list menu: " + GlobalData.gTotDelItems;
		}

		/// <summary>
		/// bOK has no DialogResult of its own, so the form closes only at the end, after every slot
		/// is written.
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in lvAccounts.Items)
			{
				int i = (int)item.Tag;
				GlobalData.gActive[i] = item.Checked;
				setup.PutActive(i, item.Checked);
			}
			this.DialogResult = DialogResult.OK;
		}
	}
}
