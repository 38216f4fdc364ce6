/*
 * A hub dialog whose three buttons each open a modal editor (Friends, Foes or ActionsForm) and
 * dispose of it when it closes; Close or Esc ends the hub with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Set Keys: opens the editors of the friends, the junk mail identifiers and the actions.
	/// Each editor saves its own file on its OK.
	/// </summary>
	public class KeyManage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button bFriends;
		private System.Windows.Forms.Button bFoes;
		private System.Windows.Forms.Button bActions;
		private System.Windows.Forms.Button bClose;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;

		public KeyManage()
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
			this.bFriends = new System.Windows.Forms.Button();
			this.bFoes = new System.Windows.Forms.Button();
			this.bActions = new System.Windows.Forms.Button();
			this.bClose = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// bFriends
			// 
			this.bFriends.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bFriends.Location = new System.Drawing.Point(16, 16);
			this.bFriends.Name = "bFriends";
			this.bFriends.Size = new System.Drawing.Size(88, 23);
			this.bFriends.TabIndex = 0;
			this.bFriends.Text = "&Friends...";
			this.bFriends.Click += new System.EventHandler(this.bFriends_Click);
			// 
			// bFoes
			// 
			this.bFoes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bFoes.Location = new System.Drawing.Point(16, 48);
			this.bFoes.Name = "bFoes";
			this.bFoes.Size = new System.Drawing.Size(88, 23);
			this.bFoes.TabIndex = 1;
			this.bFoes.Text = "&Junk Mail...";
			this.bFoes.Click += new System.EventHandler(this.bFoes_Click);
			// 
			// bActions
			// 
			this.bActions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bActions.Location = new System.Drawing.Point(16, 80);
			this.bActions.Name = "bActions";
			this.bActions.Size = new System.Drawing.Size(88, 23);
			this.bActions.TabIndex = 2;
			this.bActions.Text = "&Actions...";
			this.bActions.Click += new System.EventHandler(this.bActions_Click);
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bClose.Location = new System.Drawing.Point(277, 120);
			this.bClose.Name = "bClose";
			this.bClose.TabIndex = 3;
			this.bClose.Text = "&Close";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(120, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 23);
			this.label1.Text = "Senders whose mail stands out.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(120, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(232, 23);
			this.label2.Text = "Identifiers of mail to select for deletion.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(120, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(232, 23);
			this.label3.Text = "Run, forward or notify for mail holding a key.";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// KeyManage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(368, 156);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.bActions);
			this.Controls.Add(this.bFoes);
			this.Controls.Add(this.bFriends);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "KeyManage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Set Keys";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Each click builds a fresh editor. Dispose after ShowDialog is needed because closing a
		/// modal form only hides it and does not free it.
		/// </summary>
		private void bFriends_Click(object sender, System.EventArgs e)
		{
			Friends fForm = new Friends();
			fForm.ShowDialog();
			fForm.Dispose();
		}

		private void bFoes_Click(object sender, System.EventArgs e)
		{
			Foes MyFoesDialogBox = new Foes();
			MyFoesDialogBox.ShowDialog();
			MyFoesDialogBox.Dispose();
		}

		/// <summary>
		/// Follows the same pattern as the other two buttons: show the editor modally, then dispose
		/// of it.
		/// </summary>
		private void bActions_Click(object sender, System.EventArgs e)
		{
			ActionsForm MyActionsDialogBox = new ActionsForm();
			MyActionsDialogBox.ShowDialog();
			MyActionsDialogBox.Dispose();
		}
	}
}
