/*
 * The index of the action shown in the fields lives in GlobalData.gEditActionNo, with -1 meaning
 * none. Each change of selection first writes the fields back into the slot it names with
 * StoreAction, then moves it and calls ShowAction. Index i of each copied array holds one field of
 * action i, only the first ActionsInUse slots are used, and list item i shows ActionName[i].
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace JustInbox
{
	/// <summary>
	/// Form Class ActionsForm - edits the actions run for mail whose sender or subject holds an
	/// action key. It works on copies of the action arrays; OK puts them into GlobalData and
	/// writes ActionVars.dat, closing without OK keeps nothing.
	/// </summary>
	public class ActionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox ActionList;
		private System.Windows.Forms.GroupBox gbAction;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.TextBox tName;
		private System.Windows.Forms.Label lKey;
		private System.Windows.Forms.TextBox tKey;
		private System.Windows.Forms.CheckBox cBActive;
		private System.Windows.Forms.Label lType;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label lRun;
		private System.Windows.Forms.TextBox tRun;
		private System.Windows.Forms.Label lMail;
		private System.Windows.Forms.TextBox tMail;
		private System.Windows.Forms.Label lNotify;
		private System.Windows.Forms.TextBox tNotify;
		private System.Windows.Forms.Button bAdd;
		private System.Windows.Forms.Button bDelete;
		private System.Windows.Forms.Label lSample;
		private System.Windows.Forms.Button bSetColor;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		// The actions being edited, copied from GlobalData on Load
		private int ActionsInUse;
		private bool[] ActionActive;
		private string[] ActionKey;
		private string[] ActionMail;
		private string[] NotifyMail;
		private string[] ActionName;
		private string[] ActionRun;
		private int[] ActionType;

		public ActionsForm()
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
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.ActionList = new System.Windows.Forms.ListBox();
			this.gbAction = new System.Windows.Forms.GroupBox();
			this.lName = new System.Windows.Forms.Label();
			this.tName = new System.Windows.Forms.TextBox();
			this.lKey = new System.Windows.Forms.Label();
			this.tKey = new System.Windows.Forms.TextBox();
			this.cBActive = new System.Windows.Forms.CheckBox();
			this.lType = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.lRun = new System.Windows.Forms.Label();
			this.tRun = new System.Windows.Forms.TextBox();
			this.lMail = new System.Windows.Forms.Label();
			this.tMail = new System.Windows.Forms.TextBox();
			this.lNotify = new System.Windows.Forms.Label();
			this.tNotify = new System.Windows.Forms.TextBox();
			this.bAdd = new System.Windows.Forms.Button();
			this.bDelete = new System.Windows.Forms.Button();
			this.lSample = new System.Windows.Forms.Label();
			this.bSetColor = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.gbAction.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(408, 16);
			this.label1.Text = "An Active Action runs for mail whose sender or subject holds its Key.";
			// 
			// ActionList
			// 
			this.ActionList.HorizontalScrollbar = true;
			this.ActionList.IntegralHeight = false;
			this.ActionList.Location = new System.Drawing.Point(16, 40);
			this.ActionList.Name = "ActionList";
			this.ActionList.Size = new System.Drawing.Size(160, 232);
			this.ActionList.TabIndex = 0;
			this.ActionList.SelectedIndexChanged += new System.EventHandler(this.ActionList_SelectedIndexChanged);
			// 
			// gbAction
			// 
			this.gbAction.Controls.Add(this.lName);
			this.gbAction.Controls.Add(this.tName);
			this.gbAction.Controls.Add(this.lKey);
			this.gbAction.Controls.Add(this.tKey);
			this.gbAction.Controls.Add(this.cBActive);
			this.gbAction.Controls.Add(this.lType);
			this.gbAction.Controls.Add(this.cbType);
			this.gbAction.Controls.Add(this.lRun);
			this.gbAction.Controls.Add(this.tRun);
			this.gbAction.Controls.Add(this.lMail);
			this.gbAction.Controls.Add(this.tMail);
			this.gbAction.Controls.Add(this.lNotify);
			this.gbAction.Controls.Add(this.tNotify);
			this.gbAction.Location = new System.Drawing.Point(192, 34);
			this.gbAction.Name = "gbAction";
			this.gbAction.Size = new System.Drawing.Size(232, 238);
			this.gbAction.TabIndex = 1;
			this.gbAction.TabStop = false;
			this.gbAction.Text = "Action";
			// 
			// lName
			// 
			this.lName.Location = new System.Drawing.Point(8, 24);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(72, 20);
			this.lName.Text = "&Name:";
			this.lName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tName
			// 
			this.tName.Location = new System.Drawing.Point(80, 24);
			this.tName.Name = "tName";
			this.tName.Size = new System.Drawing.Size(144, 20);
			this.tName.TabIndex = 0;
			// 
			// lKey
			// 
			this.lKey.Location = new System.Drawing.Point(8, 52);
			this.lKey.Name = "lKey";
			this.lKey.Size = new System.Drawing.Size(72, 20);
			this.lKey.Text = "&Key:";
			this.lKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tKey
			// 
			this.tKey.Location = new System.Drawing.Point(80, 52);
			this.tKey.Name = "tKey";
			this.tKey.Size = new System.Drawing.Size(144, 20);
			this.tKey.TabIndex = 1;
			// 
			// cBActive
			// 
			this.cBActive.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cBActive.Location = new System.Drawing.Point(80, 78);
			this.cBActive.Name = "cBActive";
			this.cBActive.Size = new System.Drawing.Size(144, 24);
			this.cBActive.TabIndex = 2;
			this.cBActive.Text = "Ac&tive";
			// 
			// lType
			// 
			this.lType.Location = new System.Drawing.Point(8, 108);
			this.lType.Name = "lType";
			this.lType.Size = new System.Drawing.Size(72, 20);
			this.lType.Text = "T&ype:";
			this.lType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbType
			// 
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Items.AddRange(new object[] {
				"Run a program",
				"Forward the message",
				"Send a notice"});
			this.cbType.Location = new System.Drawing.Point(80, 108);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(144, 21);
			this.cbType.TabIndex = 3;
			// 
			// lRun
			// 
			this.lRun.Location = new System.Drawing.Point(8, 148);
			this.lRun.Name = "lRun";
			this.lRun.Size = new System.Drawing.Size(72, 20);
			this.lRun.Text = "&Program:";
			this.lRun.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tRun
			// 
			this.tRun.Location = new System.Drawing.Point(80, 148);
			this.tRun.Name = "tRun";
			this.tRun.Size = new System.Drawing.Size(144, 20);
			this.tRun.TabIndex = 4;
			this.toolTip1.SetToolTip(this.tRun, "Program to run, for Type \'Run a program\'.");
			// 
			// lMail
			// 
			this.lMail.Location = new System.Drawing.Point(8, 176);
			this.lMail.Name = "lMail";
			this.lMail.Size = new System.Drawing.Size(72, 20);
			this.lMail.Text = "&Forward to:";
			this.lMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tMail
			// 
			this.tMail.Location = new System.Drawing.Point(80, 176);
			this.tMail.Name = "tMail";
			this.tMail.Size = new System.Drawing.Size(144, 20);
			this.tMail.TabIndex = 5;
			this.toolTip1.SetToolTip(this.tMail, "Address to forward the message to, for Type \'Forward the message\'.");
			// 
			// lNotify
			// 
			this.lNotify.Location = new System.Drawing.Point(8, 204);
			this.lNotify.Name = "lNotify";
			this.lNotify.Size = new System.Drawing.Size(72, 20);
			this.lNotify.Text = "Noti&ce to:";
			this.lNotify.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tNotify
			// 
			this.tNotify.Location = new System.Drawing.Point(80, 204);
			this.tNotify.Name = "tNotify";
			this.tNotify.Size = new System.Drawing.Size(144, 20);
			this.tNotify.TabIndex = 6;
			this.toolTip1.SetToolTip(this.tNotify, "Address to send a notice to, for Type \'Send a notice\'.");
			// 
			// bAdd
			// 
			this.bAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bAdd.Location = new System.Drawing.Point(16, 288);
			this.bAdd.Name = "bAdd";
			this.bAdd.TabIndex = 2;
			this.bAdd.Text = "&Add";
			this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
			// 
			// bDelete
			// 
			this.bDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bDelete.Location = new System.Drawing.Point(101, 288);
			this.bDelete.Name = "bDelete";
			this.bDelete.TabIndex = 3;
			this.bDelete.Text = "&Delete...";
			this.bDelete.Click += new System.EventHandler(this.bDelete_Click);
			// 
			// lSample
			// 
			this.lSample.Location = new System.Drawing.Point(184, 288);
			this.lSample.Name = "lSample";
			this.lSample.Size = new System.Drawing.Size(80, 23);
			this.lSample.Text = "Sample Color";
			this.lSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// bSetColor
			// 
			this.bSetColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bSetColor.Location = new System.Drawing.Point(264, 288);
			this.bSetColor.Name = "bSetColor";
			this.bSetColor.TabIndex = 4;
			this.bSetColor.Text = "&Set Color...";
			this.toolTip1.SetToolTip(this.bSetColor, "Set color of the text of Action messages on the main form.");
			this.bSetColor.Click += new System.EventHandler(this.bColor_Click);
			// 
			// bOK
			// 
			this.bOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bOK.Location = new System.Drawing.Point(349, 288);
			this.bOK.Name = "bOK";
			this.bOK.TabIndex = 5;
			this.bOK.Text = "&OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// ActionsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(440, 324);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bSetColor);
			this.Controls.Add(this.lSample);
			this.Controls.Add(this.bDelete);
			this.Controls.Add(this.bAdd);
			this.Controls.Add(this.gbAction);
			this.Controls.Add(this.ActionList);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ActionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JustInbox - Actions";
			this.Load += new System.EventHandler(this.ActionsForm_Load);
			this.gbAction.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ActionsForm_Load(object sender, System.EventArgs e)
		{
			lSample.ForeColor = GlobalData.gActionTextColor;
			ActionsInUse = GlobalData.gActionsInUse;
			// Clone gives the form arrays of its own, so edits reach GlobalData only when OK
			// assigns them back; the shared strings cannot change in place.
			ActionActive = (bool[])GlobalData.gActionActive.Clone();
			ActionKey = (string[])GlobalData.gActionKey.Clone();
			ActionMail = (string[])GlobalData.gActionMail.Clone();
			NotifyMail = (string[])GlobalData.gNotifyMail.Clone();
			ActionName = (string[])GlobalData.gActionName.Clone();
			ActionRun = (string[])GlobalData.gActionRun.Clone();
			ActionType = (int[])GlobalData.gActionType.Clone();
			for (int i1 = 0; i1 < ActionsInUse; i1++)
			{
				ActionList.Items.Add(ActionName[i1]);
			}
			// With -1, the handler fired by setting the index below skips StoreAction, since the
			// fields were never filled, then moves to slot 0 and shows it.
			GlobalData.gEditActionNo = -1;
			if (ActionsInUse > 0)
			{
				ActionList.SelectedIndex = 0;
			}
			// With no actions this empties and disables the fields; otherwise it shows action 0
			// again.
			ShowAction();
		}

		/// <summary>
		/// Keeps the fields of the action being edited, then shows the newly selected one.
		/// </summary>
		private void ActionList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int next = ActionList.SelectedIndex;
			if (next == -1 || next == GlobalData.gEditActionNo)
			{
				return;
			}
			// The fields still hold the old slot, so they must be stored before gEditActionNo
			// moves; in the other order they would be written into the new slot.
			StoreAction();
			GlobalData.gEditActionNo = next;
			ShowAction();
		}

		private void StoreAction()
		{
			int n = GlobalData.gEditActionNo;
			if (n < 0)
			{
				return;
			}
			ActionName[n] = tName.Text;
			ActionKey[n] = tKey.Text;
			ActionActive[n] = cBActive.Checked;
			ActionType[n] = cbType.SelectedIndex;
			ActionRun[n] = tRun.Text;
			ActionMail[n] = tMail.Text;
			NotifyMail[n] = tNotify.Text;
			if (!tName.Text.Equals(ActionList.Items[n]))
			{
				ActionList.Items[n] = tName.Text;
			}
		}

		/// <summary>
		/// Fills the fields from action gEditActionNo; with none (-1) they are emptied and disabled.
		/// </summary>
		private void ShowAction()
		{
			int n = GlobalData.gEditActionNo;
			gbAction.Enabled = (n >= 0);
			if (n < 0)
			{
				// Only text boxes are emptied; the check box and type list keep their last values
				// but are disabled with the group.
				foreach (Control c in gbAction.Controls)
				{
					if (c is TextBox)
					{
						c.Text = "";
					}
				}
				return;
			}
			tName.Text = ActionName[n];
			tKey.Text = ActionKey[n];
			cBActive.Checked = ActionActive[n];
			// The type is the list index: 0 runs a program, 1 forwards the message, 2 sends a
			// notice, in the order cbType's items were added.
			cbType.SelectedIndex = ActionType[n];
			tRun.Text = ActionRun[n];
			tMail.Text = ActionMail[n];
			tNotify.Text = NotifyMail[n];
		}

		private void bAdd_Click(object sender, System.EventArgs e)
		{
			StringBuilder sb1;
			// At gMaxActions actions no slot is free, so only the message is shown.
			if (ActionsInUse >= GlobalData.gMaxActions)
			{
				sb1 = new StringBuilder();
				sb1.Append("All storage for Actions is in use.");
				sb1.Append(GlobalData.CRLF + GlobalData.CRLF);
				sb1.Append("Try deleting an outdated item to make room.");
				MessageBox.Show(sb1.ToString(), "JustInbox - Storage Full");
				return;
			}
			// A new action starts active and runs a program; selecting it keeps the one edited
			// before and shows the new one.
			int n = ActionsInUse;
			// Names count from 1 while slots count from 0: slot 3 gets the name Action 4.
			ActionName[n] = "Action " + (n + 1).ToString();
			ActionKey[n] = "";
			ActionActive[n] = true;
			ActionType[n] = 0;
			ActionRun[n] = "";
			ActionMail[n] = "";
			NotifyMail[n] = "";
			// Count and list item grow before the selection, since the handler reads slot n as
			// soon as SelectedIndex changes.
			ActionsInUse++;
			ActionList.Items.Add(ActionName[n]);
			ActionList.SelectedIndex = n;
			tName.Focus();
		}

		private void bDelete_Click(object sender, System.EventArgs e)
		{
			int n = ActionList.SelectedIndex;
			if (n == -1)
			{
				MessageBox.Show("Select an Item to Delete!", "JustInbox - Delete Item");
				return;
			}
			DialogResult result1;
			result1 = MessageBox.Show("Please confirm that you wish to delete the selected Item.",
				"JustInbox - Delete Item", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			if (result1 == DialogResult.Cancel)
			{
				return;
			}
			// The actions after it move up one place, so index i stays list item i.
			int rest = ActionsInUse - n - 1;
			Array.Copy(ActionActive, n + 1, ActionActive, n, rest);
			Array.Copy(ActionKey, n + 1, ActionKey, n, rest);
			Array.Copy(ActionMail, n + 1, ActionMail, n, rest);
			Array.Copy(NotifyMail, n + 1, NotifyMail, n, rest);
			Array.Copy(ActionName, n + 1, ActionName, n, rest);
			Array.Copy(ActionRun, n + 1, ActionRun, n, rest);
			Array.Copy(ActionType, n + 1, ActionType, n, rest);
			ActionsInUse--;
			// With -1, the handlers fired by the removal and the new selection skip StoreAction,
			// which would otherwise write the deleted action's fields into the slot that moved
			// into its place.
			GlobalData.gEditActionNo = -1;
			ActionList.Items.RemoveAt(n);
			// Selects the action now at n, or the new last one when the last was deleted; with
			// none left this is -1, and ShowAction disables the fields.
			ActionList.SelectedIndex = Math.Min(n, ActionsInUse - 1);
			GlobalData.gEditActionNo = ActionList.SelectedIndex;
			ShowAction();
		}

		private void bColor_Click(object sender, System.EventArgs e)
		{
			// The colour is kept in the sample until OK puts it into GlobalData.
			ColorDialog MyDialogBox = new ColorDialog();
			MyDialogBox.AllowFullOpen = false;
			MyDialogBox.ShowHelp = true;
			// The dialog opens on the sample's colour, and without the full palette; Cancel leaves
			// the sample as it was.
			MyDialogBox.Color = lSample.ForeColor;
			if (MyDialogBox.ShowDialog() == DialogResult.OK)
			{
				lSample.ForeColor = MyDialogBox.Color;
			}
		}

		private void bOK_Click(object sender, System.EventArgs e)
		{
			// The shown action's last edits exist only in the controls until stored here.
			StoreAction();
			GlobalData.gActionActive = ActionActive;
			GlobalData.gActionKey = ActionKey;
			GlobalData.gActionMail = ActionMail;
			GlobalData.gNotifyMail = NotifyMail;
			GlobalData.gActionName = ActionName;
			GlobalData.gActionRun = ActionRun;
			GlobalData.gActionType = ActionType;
			GlobalData.gActionsInUse = ActionsInUse;
			GlobalData.gActionTextColor = lSample.ForeColor;
			//
			// Now save to a dat file
			//
			string gFilePath = GlobalData.gOptionsPath + "\\ActionVars.dat";
			ActionSer.aActionActive = GlobalData.gActionActive;
			// gActionIcon is not edited on this form; it is written back as loaded so the file
			// holds the same set of values.
			ActionSer.aActionIcon = GlobalData.gActionIcon;
			ActionSer.aActionKey = GlobalData.gActionKey;
			ActionSer.aActionMail = GlobalData.gActionMail;
			ActionSer.aNotifyMail = GlobalData.gNotifyMail;
			ActionSer.aActionName = GlobalData.gActionName;
			ActionSer.aActionRun = GlobalData.gActionRun;
			ActionSer.aActionType = GlobalData.gActionType;
			ActionSer.aActionsInUse = GlobalData.gActionsInUse;
			ActionSer.aActionTextColor = GlobalData.gActionTextColor;

			IFormatter formatter = new BinaryFormatter();
			// FileMode.Create replaces any earlier file, and FileShare.None keeps it from being
			// opened elsewhere while it is written.
			FileStream gFileStream = new FileStream(gFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
			// Ten separate objects, in the order MainForm_Load reads them back.
			formatter.Serialize(gFileStream, ActionSer.aActionActive);
			formatter.Serialize(gFileStream, ActionSer.aActionIcon);
			formatter.Serialize(gFileStream, ActionSer.aActionKey);
			formatter.Serialize(gFileStream, ActionSer.aActionMail);
			formatter.Serialize(gFileStream, ActionSer.aNotifyMail);
			formatter.Serialize(gFileStream, ActionSer.aActionName);
			formatter.Serialize(gFileStream, ActionSer.aActionRun);
			formatter.Serialize(gFileStream, ActionSer.aActionType);
			formatter.Serialize(gFileStream, ActionSer.aActionsInUse);
			formatter.Serialize(gFileStream, ActionSer.aActionTextColor);
			gFileStream.Close();
			Close();
		}
	}
}
