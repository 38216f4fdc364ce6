using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace JustInbox
{
	/// <summary>
	/// The activity log. UpdateLog adds an entry and saves the log to EventLog.dat; ShowLog shows
	/// it in a read-only dialog.
	/// </summary>
	public class Log : System.Windows.Forms.Form
	{
		public static string EventLog = "";
		private System.Windows.Forms.TextBox textLog;
		private System.Windows.Forms.Button bClose;
		private System.ComponentModel.Container components = null;

		public Log()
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
			this.textLog = new System.Windows.Forms.TextBox();
			this.bClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textLog
			// 
			this.textLog.Location = new System.Drawing.Point(8, 8);
			this.textLog.Multiline = true;
			this.textLog.Name = "textLog";
			this.textLog.ReadOnly = true;
			this.textLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textLog.Size = new System.Drawing.Size(560, 360);
			this.textLog.TabIndex = 1;
			this.textLog.WordWrap = false;
			// 
			// bClose
			// 
			this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bClose.Location = new System.Drawing.Point(493, 376);
			this.bClose.Name = "bClose";
			this.bClose.TabIndex = 0;
			this.bClose.Text = "&Close";
			this.bClose.Click += new System.EventHandler(this.bClose_Click);
			// 
			// Log
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bClose;
			this.ClientSize = new System.Drawing.Size(576, 408);
			this.Controls.Add(this.bClose);
			this.Controls.Add(this.textLog);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Log";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Activity Log";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Adds a heading with the kind and the time, then the text, and saves the log. With
		/// gDeleteLog set, the oldest part is dropped once the log passes gLogSize characters.
		/// </summary>
		public void UpdateLog(string text, string kind)
		{
			EventLog += GlobalData.CRLF + "====== " + kind + " " + DateTime.Now + GlobalData.CRLF + text;
			if (GlobalData.gDeleteLog && EventLog.Length > GlobalData.gLogSize)
			{
				EventLog = EventLog.Substring(EventLog.Length - GlobalData.gLogSize);
			}
			LogBuffer.Log = EventLog;
			string fn = GlobalData.gOptionsPath + "\\EventLog.dat";
			IFormatter formatter = new BinaryFormatter();
			Stream streamWrite = new FileStream(fn, FileMode.Create, FileAccess.Write, FileShare.None);
			formatter.Serialize(streamWrite, LogBuffer.Log);
			streamWrite.Close();
		}

		public void ShowLog()
		{
			textLog.Text = EventLog;
			textLog.SelectionStart = textLog.Text.Length;
			this.ShowDialog();
		}

		private void bClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}

	/// <summary>
	/// The log text as it is read from and written to the files in the options folder.
	/// </summary>
	public class LogBuffer
	{
		public static string Log;
		public static string MainLog;
	}
}
