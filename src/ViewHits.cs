/*
 * Shows a fixed-size dialog that, on load, lists the first gFoesInUse junk identifiers with their
 * hit counts and their share of all those hits. It reads GlobalData only and changes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Lists each junk mail identifier in use with its hits and its share of all the hits.
	/// </summary>
	public class ViewHits : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView HitsList;
		private System.Windows.Forms.ColumnHeader chIdentifier;
		private System.Windows.Forms.ColumnHeader chHits;
		private System.Windows.Forms.ColumnHeader chShare;
		private System.Windows.Forms.Button bClose;
		private System.ComponentModel.Container components = null;

		public ViewHits()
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
			this.HitsList = new System.Windows.Forms.ListView();
			this.chIdentifier = new System.Windows.Forms.ColumnHeader();
			this.chHits = new System.Windows.Forms.ColumnHeader();
			this.chShare = new System.Windows.Forms.ColumnHeader();
			this.bClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// HitsList
			// 
			this.HitsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.chIdentifier,
				this.chHits,
				this.chShare});
			this.HitsList.FullRowSelect = true;
			this.HitsList.Location = new System.Drawing.Point(16, 16);
			this.HitsList.Name = "HitsList";
			this.HitsList.Size = new System.Drawing.Size(344, 232);
			this.HitsList.TabIndex = 1;
			this.HitsList.View = System.Windows.Forms.View.Details;
			// 
			// chIdentifier
			// 
			this.chIdentifier.Text = "Junk Mail Identifier";
			this.chIdentifier.Width = 200;
			// 
			// chHits
			// 
			this.chHits.Text = "Hits";
			this.chHits.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chHits.Width = 60;
			// 
			// chShare
			// 
			this.chShare.Text = "Share";
			this.chShare.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chShare.Width = 60;
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bClose.Location = new System.Drawing.Point(285, 256);
			this.bClose.Name = "bClose";
			this.bClose.TabIndex = 0;
			this.bClose.Text = "&Close";
			// 
			// ViewHits
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(376, 292);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.HitsList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ViewHits";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Junk Mail Hits";
			this.Load += new System.EventHandler(this.ViewHits_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ViewHits_Load(object sender, System.EventArgs e)
		{
			int i1;
			int total = 0;
			// The first pass sums the hits so that the second pass can give each share. For
			// example, hits of 3 and 1 give a total of 4 and shares of 75% and 25%.
			for (i1 = 0; i1 < GlobalData.gFoesInUse; i1++)
			{
				total += GlobalData.gFoeHits[i1];
			}
			for (i1 = 0; i1 < GlobalData.gFoesInUse; i1++)
			{
				int hits = GlobalData.gFoeHits[i1];
				ListViewItem item = new ListViewItem(GlobalData.gFoes[i1]);
				item.SubItems.Add(hits.ToString());
				// With no hits at all, every share is 0%.
				item.SubItems.Add((total == 0 ? 0 : hits * 100.0 / total).ToString("0") + "%");
				HitsList.Items.Add(item);
			}
		}
	}
}
