/*
 * A fixed-size modal dialog whose two labels are filled at Load from the name and version of the
 * executing assembly. OK is both the accept button and the dialog result, so Enter or a click
 * closes it with OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Shows the program's name and its version, from the assembly.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label lName;
		public System.Windows.Forms.Label lVersion;
		private System.Windows.Forms.Button bOK;
		private System.ComponentModel.Container components = null;

		public AboutForm()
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
			this.lName = new System.Windows.Forms.Label();
			this.lVersion = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lName
			// 
			this.lName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lName.Location = new System.Drawing.Point(16, 16);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(256, 24);
			this.lName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lVersion
			// 
			this.lVersion.Location = new System.Drawing.Point(16, 48);
			this.lVersion.Name = "lVersion";
			this.lVersion.Size = new System.Drawing.Size(256, 16);
			this.lVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// bOK
			// 
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bOK.Location = new System.Drawing.Point(106, 80);
			this.bOK.Name = "bOK";
			this.bOK.TabIndex = 0;
			this.bOK.Text = "&OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 116);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.lVersion);
			this.Controls.Add(this.lName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About JustInbox";
			this.Load += new System.EventHandler(this.AboutForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AboutForm_Load(object sender, System.EventArgs e)
		{
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			lName.Text = name.Name;
			lVersion.Text = "Version " + name.Version.ToString();
		}
	}
}
