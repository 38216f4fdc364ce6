/*
 * Fills the message list from GlobalData's per-message arrays after a check, colours and selects
 * rows whose From or Subject holds a friend, junk or action key, and then runs the actions it
 * found. Each action match goes through QueueAction, which drops any pair of action and message
 * already seen in an earlier refresh by keeping its hash in hashBuffer. RunActions then carries
 * out jobBuffer, logs each step and empties it.
 */
namespace JustInbox
{
using System;
using System.Text;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

  public partial class MainForm
  {
    public MainForm()
    {
      InitializeComponent();
      crlf = "\r\n";
      lvwColumnSorter = new ListViewColumnSorter();
      this.listView1.ListViewItemSorter = lvwColumnSorter;
      this.listView1.SmallImageList = LVIcons;
      DelForm = new DeleteForm();
      //'The layout is kept as designed; Load sets this size again.
      this.AutoScale = false;
      JustInboxSize = this.Size;
      this.Shown += new System.EventHandler(this.MainForm_Shown);
    } //MainForm

    //'Hide in Load does not keep the form from being shown: a start in timer mode hides it here.
    private void MainForm_Shown(object sender, System.EventArgs e)
    {
      if (GlobalData.gAutoFlag)
      {
        this.Hide();
      }
    } //MainForm_Shown

    //'Fills the message list from the last check, marks friends, junk and action keys,
    //'and runs the actions that are new.
    public void UpdateListView()
    {
      bool soundFriend = false;
      listView1.BeginUpdate();
      listView1.Items.Clear();
      // The sub-item order here fixes the column order, after a blank first column that holds only
      // the icon.
      for (int i = 0; i < GlobalData.gMsgCount; i++)
      {
        ListViewItem item = new ListViewItem("");
        item.SubItems.Add(GlobalData.gMsgNo[i]);
        item.SubItems.Add(GlobalData.gMsgFrom[i]);
        item.SubItems.Add(GlobalData.gMsgSubject[i]);
        item.SubItems.Add(GlobalData.gMsgSize[i]);
        item.SubItems.Add(GlobalData.gMsgTo[i]);
        item.SubItems.Add(GlobalData.gMsgAccount[i]);
        item.SubItems.Add(GlobalData.gMsgDate[i]);
        item.SubItems.Add(GlobalData.gMsgSequence[i]);
        item.SubItems.Add(GlobalData.gAcntNo[i]);
        listView1.Items.Add(item);

        // Appending "" turns a null From or Subject into an empty string before ToUpper. Both are
        // upper-cased here because KeyFound upper-cases only the key.
        string from = (GlobalData.gMsgFrom[i] + "").ToUpper();
        string subject = (GlobalData.gMsgSubject[i] + "").ToUpper();
        bool friend = false;
        if (GlobalData.gFriendTest)
        {
          for (int f = 0; f < GlobalData.gFriendsInUse; f++)
          {
            // Friends are matched against From only, so From is passed for both fields; the first
            // matching friend ends the search.
            if (KeyFound(GlobalData.gFriends[f], from, from))
            {
              friend = true;
              item.ForeColor = GlobalData.gFriendsTextColor;
              item.ImageIndex = GlobalData.gFriendsIcon;
              GlobalData.gFriendFound = true;
              soundFriend = true;
              break;
            }
          }
        }
        // A friend row is never marked as junk. Only the first matching junk key counts a hit in
        // gFoeHits, and that key's flag decides whether the row is selected.
        if (!friend && GlobalData.gJunkTest)
        {
          for (int j = 0; j < GlobalData.gFoesInUse; j++)
          {
            if (KeyFound(GlobalData.gFoes[j], from, subject))
            {
              item.ForeColor = GlobalData.gFoesTextColor;
              item.ImageIndex = GlobalData.gFoesIcon;
              GlobalData.gFoeHits[j]++;
              if (GlobalData.gFoesSelectFlag[j])
              {
                item.Selected = true;
              }
              break;
            }
          }
        }
        // Actions are tested on friend and junk rows too, and a match overrides their colour and
        // icon; every matching active action is queued, not just the first.
        if (GlobalData.gDoActionTest)
        {
          for (int a = 0; a < GlobalData.gActionsInUse; a++)
          {
            if (GlobalData.gActionActive[a] && KeyFound(GlobalData.gActionKey[a], from, subject))
            {
              item.ForeColor = GlobalData.gActionTextColor;
              item.ImageIndex = GlobalData.gActionIcon;
              QueueAction(a, i);
            }
          }
        }
      }
      listView1.EndUpdate();
      LVTime.Text = "Checked " + DateTime.Now.ToString() + "  -  " + GlobalData.gMsgCount.ToString() + " Message(s)";

      // The friend sound plays at most once per refresh, after all rows are built, and not while
      // the path is still the dummy one.
      if (soundFriend && GlobalData.gFriendsSound && GlobalData.gFriendSoundPath != GlobalData.gDummySoundPath)
      {
        setup.Play(GlobalData.gFriendSoundPath);
      }
      RunActions();
    } //UpdateListView

    //'A key matches when the From or the Subject holds it, in any case.
    private bool KeyFound(string key, string from, string subject)
    {
      // A null or empty key never matches. Without this check an empty key would match every
      // message, since IndexOf of an empty string returns 0.
      if (key == null || key.Length == 0)
      {
        return false;
      }
      string tKey = key.ToUpper();
      return from.IndexOf(tKey) >= 0 || subject.IndexOf(tKey) >= 0;
    } //KeyFound

    //'Each pair of action and message runs once: its MD5 is kept in hashBuffer.
    private void QueueAction(int actionNo, int msgNo)
    {
      MD5 md5 = MD5.Create();
      // For example, action 3 on a message from a@b with subject Hi hashes 3, a@b, Hi and the date
      // joined by CRLF, so the same message seen on a later check gives the same hash.
      byte[] newHash = md5.ComputeHash(Encoding.UTF8.GetBytes(actionNo.ToString() + crlf + GlobalData.gMsgFrom[msgNo]
        + crlf + GlobalData.gMsgSubject[msgNo] + crlf + GlobalData.gMsgDate[msgNo]));
      // hashBuffer is not cleared in this code, so a pair that has run once is skipped on every
      // later refresh.
      foreach (byte[] refHash in hashBuffer)
      {
        if (CompareHash(newHash, refHash) == 0)
        {
          return;
        }
      }
      hashBuffer.Add(newHash);
      jobBuffer.Add(new int[] { actionNo, msgNo });
    } //QueueAction

    private void RunActions()
    {
      if (jobBuffer.Count == 0)
      {
        return;
      }
      StringBuilder sbLog = new StringBuilder();
      foreach (int[] job in jobBuffer)
      {
        int a = job[0];
        int m = job[1];
        sbLog.Append("Action '" + GlobalData.gActionName[a] + "' for: " + GlobalData.gMsgFrom[m] + " - " + GlobalData.gMsgSubject[m] + crlf);
        int result;
        switch (GlobalData.gActionType[a])
        {
          case 0: //'Run a program
            result = setup.Run(GlobalData.gActionRun[a]);
            // A result of 32 or less is logged as a failure, with DecodeRunError's text.
            if (result <= 32)
            {
              sbLog.Append("Run failed: " + GlobalData.gActionRun[a] + " - " + DecodeRunError(result) + crlf);
            }
            else
            {
              sbLog.Append("Run: " + GlobalData.gActionRun[a] + crlf);
            }
            break;
          case 1: //'Forward the message
            result = setup.SendIt(GlobalData.gActionMail[a], GlobalData.gSMTPSender, GlobalData.gMsgSubject[m], GlobalData.gMsgText[m]);
            sbLog.Append((result == 0 ? "Forwarded to " : "Failed to forward to ") + GlobalData.gActionMail[a] + crlf);
            break;
          case 2: //'Send a notice
            StringBuilder sbNotice = new StringBuilder();
            sbNotice.Append("From: " + GlobalData.gMsgFrom[m] + crlf);
            sbNotice.Append("Subject: " + GlobalData.gMsgSubject[m] + crlf);
            sbNotice.Append("Date: " + GlobalData.gMsgDate[m] + crlf);
            result = setup.SendIt(GlobalData.gNotifyMail[a], GlobalData.gSMTPSender, "JustInbox Action: " + GlobalData.gActionName[a], sbNotice.ToString());
            sbLog.Append((result == 0 ? "Notice sent to " : "Failed to send notice to ") + GlobalData.gNotifyMail[a] + crlf);
            break;
        }
      }
      // The queue is cleared before logging so the same jobs do not run again on the next refresh;
      // UpdateLog then appends the summary and saves the log file.
      jobBuffer.Clear();
      Log actionLog = new Log();
      actionLog.UpdateLog(sbLog.ToString(), "Actions");
    } //RunActions

  } // MainForm
} //namespace JustInbox
