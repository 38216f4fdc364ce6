/*
 * Checks each active POP3 account in turn and copies a preview of every waiting message into the
 * shared GlobalData arrays, while a progress form shows how far it has got. GetAccount walks the
 * account slots and loads one slot's server, port, login and title into instance fields. It then
 * calls MakeConnection, which reads those fields, so they must be set first. MakeConnection reads
 * the greeting, tries STLS through StartTls, logs in, and reads STAT and LIST. It then sends TOP
 * for each message and passes the reply to GetHeaders before storing it at index
 * GlobalData.gMsgCount. After StartTls, every exchange goes through Send and Receive, which use
 * the TLS stream when one was opened and the bare socket otherwise. Progress and failures for all
 * accounts go into one StringBuilder, which GetAccount publishes and logs at the end.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

//######################################################################
//#                                                                    #
//#          POP3 Email Retrieval                                      #
//#                                                                    #
//######################################################################
namespace JustInbox
{
    public class POP3
    {
        /// <summary>
        /// Progress form created with the object; GetAccount shows or hides it, MakeConnection
        /// updates it per message, and GetAccount closes it when the run ends.
        /// </summary>
        private ProgForm ShowProg = new ProgForm();
        private IPHostEntry ipHostInfo;
        private IPAddress ipAddress;
        private IPEndPoint remoteEP;
        private Socket socketTCP;
        /// <summary>
        /// Holds the TOP reply for the current message; GetHeaders cuts the header block out of it
        /// by ref, and what remains, possibly truncated, is stored as the message text.
        /// </summary>
        public String cMsgBuf;
        /// <summary>
        /// Raw header block of the current message when gShowHeaderFlag is set, otherwise empty.
        /// </summary>
        public String cCurrentHeader;
        /// <summary>
        /// Index of the account slot being checked; MakeConnection stores it with each message in
        /// gAcntNo.
        /// </summary>
        public int cCurrentAccount = 0;
        /// <summary>
        /// server, port, account, password, title and active are copied from the GlobalData arrays
        /// for the current slot by GetAccount before each MakeConnection call.
        /// </summary>
        private String server;
        private int port;
        private String account;
        private String password;
        private String title;
        private bool active;
        private String crlf = "\r\n";
        /// <summary>
        /// One-based POP3 message number being fetched; after the message loop it also feeds the
        /// "messages examined" count in the log.
        /// </summary>
        private int cAcntMsgNo = 0;
        private int NoOfAccounts;
        /// <summary>
        /// Upper bound for the slot loops in GetAccount, which index the GlobalData account arrays
        /// from 0 to this value minus one.
        /// </summary>
        private int MAXACCOUNT = GlobalData.gMaxAccount;
        /// <summary>
        /// Collects the log text for every account in one run; GetAccount hands it to
        /// GlobalData.ConnectData and the Log class at the end.
        /// </summary>
        StringBuilder sbConnectLog = new StringBuilder();


        //**************************************************************
        public POP3()
        {
        }

        //**************************************************************
        public int GetAccount()
        {
            // Runs one check over all account slots and always returns 0; results travel through
            // GlobalData. gMsgCount is not reset here, so new messages are appended after whatever
            // count it already holds.
            int i;
            // Clears the waiting and error flags so they describe only this run; MakeConnection
            // sets gMsgError on a failure.
            GlobalData.gMsgWaiting = false;
            GlobalData.gMsgError = false;
            sbConnectLog.Append(crlf + "###### Checking Email commenced " + DateTime.Now);
            sbConnectLog.Append(crlf);

            String[] tServer = GlobalData.gServer;
            int[] tPort = GlobalData.gPort;
            String[] tAccount = GlobalData.gAccount;
            String[] tPassword = GlobalData.gPassword;
            String[] tTitle = GlobalData.gTitle;
            bool[] tActive = GlobalData.gActive;

            // Cleared here; MakeConnection sets it when the message store fills, and the slot loop
            // below then stops.
            GlobalData.gMsgOflo = false;

            // count the number of active accounts
            NoOfAccounts = 0;
            // NoOfAccounts is used only to disable the step button when a single account is
            // active.
            for (i = 0; i < MAXACCOUNT; i++)
            {
                if (tActive[i]) NoOfAccounts++;
            }

            // The refresh flag only picks the window title, and it is cleared so the next run
            // defaults to the examining title.
            if (GlobalData.gRefreshFlag)
            {
                ShowProg.Text = "JustInbox  -  Updating Message View";
            }
            else
            {
                ShowProg.Text = "JustInbox  -  Examining email Accounts";
            }

            GlobalData.gRefreshFlag = false;

            ShowProg.msgName.Text = "Messages Checked: ";
            ShowProg.acntName.Text = "Account: ";
            ShowProg.Server.Text = "Server: ";
            ShowProg.msgTotal.Text = "Messages Waiting: ";

            // this is for the progress bar
            ShowProg.progBar1.Maximum = 100;
            ShowProg.progBar1.Minimum = 0;

            // With a single active account there is nothing to step on to, so the step button is
            // disabled.
            if (NoOfAccounts == 1)
            {
                ShowProg.stepButton.Enabled = false;
            }

            // Counts the active slots again, this time straight from GlobalData, for the count
            // shown on the form.
            int tActiveAccounts = 0;
            for (i = 0; i < GlobalData.gMaxAccount; i++)
            {
                if (GlobalData.gActive[i]) tActiveAccounts++;
            }

            ShowProg.lActive.Text = tActiveAccounts.ToString();

            // Only show the progress form if manual checking
            if (GlobalData.gAutoFlag)
            {
                ShowProg.Hide();
            }
            else
            {
                ShowProg.Show();
                ShowProg.TopMost = true;
            }

            // Each slot is tried in order. Overflow is tested before each slot, and cancel is
            // tested after each connection.
            cCurrentAccount = 0;
            while (cCurrentAccount < MAXACCOUNT)
            {
                // A full message store from an earlier account stops the remaining accounts from
                // being checked.
                if (GlobalData.gMsgOflo) break;
                if (tActive[cCurrentAccount])
                {

                    // MakeConnection reads these fields, so they must be loaded before the call
                    // below.
                    server = tServer[cCurrentAccount];
                    port = tPort[cCurrentAccount];
                    account = tAccount[cCurrentAccount];
                    password = tPassword[cCurrentAccount];
                    title = tTitle[cCurrentAccount];
                    active = tActive[cCurrentAccount];
                    ShowProg.acntText.Text = tAccount[cCurrentAccount];
                    ShowProg.serverName.Text = tServer[cCurrentAccount];
                    ShowProg.Refresh();
                    ShowProg.ConnectLabel.Visible = true;
                    // DoEvents lets queued window messages, such as repaints and button clicks, be
                    // handled while this loop runs on the UI thread.
                    Application.DoEvents();

                    ShowProg.Total.Text = "";
                    ShowProg.msgText.Text = "";
                    MakeConnection();
                    // A cancel request stops the remaining accounts, and the flag is cleared so
                    // the next run starts fresh.
                    if (GlobalData.gProgressCancel)
                    {
                        GlobalData.gProgressCancel = false;
                        break;
                    }
                    // A step request only ends the current account's message loop. The flag is
                    // cleared here and the bar is left as it is. Otherwise the bar and the
                    // connected label are reset for the next account.
                    if (GlobalData.gProgressStep)
                    {
                        GlobalData.gProgressStep = false;
                    }
                    else
                    {
                        ShowProg.progBar1.Value = 0;
                        ShowProg.ConnectedLabel.Visible = false;
                    }
                }
                cCurrentAccount++;
            }


            sbConnectLog.Append(crlf + "Checking Email ended " + DateTime.Now);
            sbConnectLog.Append(crlf);
            // gMsgWaiting reflects the total count, including messages stored before this run
            // started.
            if (GlobalData.gMsgCount > 0)
            {
                GlobalData.gMsgWaiting = true;
            }

            // The form is closed in either mode. TopMost is cleared first only for automatic runs.
            if (GlobalData.gAutoFlag)
            {
                ShowProg.TopMost = false;
            }
            ShowProg.Close();

            // Publishes the whole run's log and writes it through Log.UpdateLog under the
            // "Connecting" tag.
            GlobalData.ConnectData = sbConnectLog.ToString();
            Log lg = new Log();
            lg.UpdateLog(sbConnectLog.ToString(), "Connecting");

            return 0;
        }

        //**************************************************************
        private String StripLineBreaks(String value)
        {
            // Null passes straight back. Otherwise every CR and LF is removed, so "ab\r\ncd"
            // becomes "abcd" and the value cannot split a USER or PASS command into extra protocol
            // lines.
            if (value == null) return value;
            return value.Replace("\r", "").Replace("\n", "");
        }

        //**************************************************************
        public int MakeConnection()
        {
            // Checks one account using the fields set by GetAccount and always returns 0; failures
            // show only through gMsgError and the log. These locals refer to the GlobalData arrays
            // themselves, so writes through them land in the shared store.
            String[] tMessageFrom = GlobalData.gMsgFrom;
            String[] tMessageTo = GlobalData.gMsgTo;
            String[] tMessageSubject = GlobalData.gMsgSubject;
            String[] tMessageDate = GlobalData.gMsgDate;
            String[] tMessageSize = GlobalData.gMsgSize;
            String[] tMessageNo = GlobalData.gMsgNo;
            String[] tMessageText = GlobalData.gMsgText;
            String[] tMessageAccount = GlobalData.gMsgAccount;
            String[] tMessageSequence = GlobalData.gMsgSequence;
            String[] tAcntNo = GlobalData.gAcntNo;

            // POP3 multi-line replies end with a line holding a single dot; this marks the end of
            // the LIST and TOP replies.
            String endMsg = "\r\n.\r\n";
            String recString;
            String sendString;
            int bytesRec;
            int headerEnd;
            int index;
            // One 8192-byte buffer is reused for every reply; single-line replies are taken from
            // one Receive of up to its full size.
            Byte[] bytesReceived = new Byte[8192];
            Byte[] bytesSent;
            SslStream tlsStream = null;
            sbConnectLog.Append(crlf + "---> " + title);
            sbConnectLog.Append(crlf + "Opening Account at " + server);
            sbConnectLog.Append(" " + DateTime.Now);
            sbConnectLog.Append(crlf);

            // Connect Socket of the given host
            try
            {
                // If the name cannot be resolved, the account is logged and skipped before any
                // socket is opened.
                ipHostInfo = Dns.Resolve(server);
            }
            catch (SocketException)
            {
                GlobalData.gMsgError = true;
                sbConnectLog.Append("No DNS response " + server);
                sbConnectLog.Append(" " + DateTime.Now);
                sbConnectLog.Append(crlf);
                return 0;
            }

            try
            {
                // Takes the first resolved address and pairs it with the account's port.
                ipAddress = ipHostInfo.AddressList[0];
                remoteEP = new IPEndPoint(ipAddress, port);
                sbConnectLog.Append("DNS response " + remoteEP.Address.ToString());
                sbConnectLog.Append(" " + DateTime.Now);
                sbConnectLog.Append(crlf);
            }
            catch (NullReferenceException)
            {
                GlobalData.gMsgError = true;
                sbConnectLog.Append("Connect attempt failed " + server);
                sbConnectLog.Append(" " + DateTime.Now);
                sbConnectLog.Append(crlf);
            }

            try
            {
                // The greeting is read straight from the socket because TLS cannot start before
                // the server has greeted.
                socketTCP = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socketTCP.Connect(remoteEP);
                // recv
                bytesRec = socketTCP.Receive(bytesReceived);

                recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                // A greeting shorter than three characters, or one not starting with +OK, means no
                // ready POP3 server; the socket is closed without QUIT.
                if (recString.Length < 3)
                {
                    GlobalData.gMsgError = true;
                    sbConnectLog.Append("Connect attempt failed " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                if (recString.Substring(0, 3) != "+OK")
                {
                    GlobalData.gMsgError = true;
                    sbConnectLog.Append("Connect attempt failed " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                // the password goes over TLS where the server offers it
                tlsStream = StartTls(socketTCP, server);
                // send user
                sendString = "USER " + StripLineBreaks(account) + "\r\n";
                bytesSent = Encoding.ASCII.GetBytes(sendString);
                Send(socketTCP, tlsStream, bytesSent);
                // recv
                bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                if (recString.Substring(0, 3) != "+OK")
                {
                    GlobalData.gMsgError = true;
                    sbConnectLog.Append("Login attempt failed " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                // send pass
                sendString = "PASS " + StripLineBreaks(password) + crlf;
                bytesSent = Encoding.ASCII.GetBytes(sendString);
                Send(socketTCP, tlsStream, bytesSent);
                // recv
                bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                if (recString.Length < 3)
                {
                    GlobalData.gMsgError = true;
                    sendString = "QUIT" + crlf;
                    bytesSent = Encoding.ASCII.GetBytes(sendString);
                    Send(socketTCP, tlsStream, bytesSent);
                    bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                    recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                    sbConnectLog.Append("Login Failed (Password stage) " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                if (recString.Substring(0, 3)  != "+OK")
                {
                    GlobalData.gMsgError = true;
                    sendString = "QUIT" + crlf;
                    bytesSent = Encoding.ASCII.GetBytes(sendString);
                    Send(socketTCP, tlsStream, bytesSent);
                    bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                    recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                    sbConnectLog.Append("Login Failed (Password stage) " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                sbConnectLog.Append("Login OK " + server);
                sbConnectLog.Append(" " + DateTime.Now);
                sbConnectLog.Append(crlf);

                // send stat
                sendString = "STAT" + crlf;
                bytesSent = Encoding.ASCII.GetBytes(sendString);
                Send(socketTCP, tlsStream, bytesSent);
                // Receive message
                bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                if (recString.Substring(0, 3) != "+OK")
                {
                    GlobalData.gMsgError = true;
                    sendString = "QUIT" + crlf;
                    bytesSent = Encoding.ASCII.GetBytes(sendString);
                    Send(socketTCP, tlsStream, bytesSent);
                    bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                    recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                    sbConnectLog.Append("Failure with account  " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                // Parse string for message count 
                String space = " ";
                index = recString.IndexOf(space, 0);
                int start = index + 1;
                int cEndStart = recString.IndexOf(space, start);
                int end = cEndStart - start;
                String cTotalMsgsStr = recString.Substring(start, end).Trim();
                int cTotalMsgs = Convert.ToInt32(cTotalMsgsStr);

                // Now display it on the progress bar
                ShowProg.Total.Text = cTotalMsgsStr;
                ShowProg.Refresh();
                // Test to see if there are actually any messages

                if (cTotalMsgs < 1)
                {
                    sendString = "QUIT" + crlf;
                    bytesSent = Encoding.ASCII.GetBytes(sendString);
                    Send(socketTCP, tlsStream, bytesSent);
                    bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                    recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                    sbConnectLog.Append("No messages from " + server);
                    sbConnectLog.Append(" " + DateTime.Now);
                    sbConnectLog.Append(crlf);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }

                // send list 
                sendString = "LIST" + crlf;
                bytesSent = Encoding.ASCII.GetBytes(sendString);
                Send(socketTCP, tlsStream, bytesSent);
                // Receive message
                bytesRec = Receive(socketTCP, tlsStream, bytesReceived, 1024);
                recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                index = recString.IndexOf(endMsg);
                if (index < 0)
                {
                    while (bytesRec > 0)
                    {
                        bytesRec = Receive(socketTCP, tlsStream, bytesReceived, 1024);
                        recString = recString + Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                        index = recString.IndexOf(endMsg);
                        if (index > 0) break;
                    }
                }

                // The status check runs only after the whole LIST reply has been collected.
                if (recString.Substring(0, 3) != "+OK")
                {
                    GlobalData.gMsgError = true;
                    sendString = "QUIT" + crlf;
                    bytesSent = Encoding.ASCII.GetBytes(sendString);
                    Send(socketTCP, tlsStream, bytesSent);
                    bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                    socketTCP.Shutdown(SocketShutdown.Both);
                    socketTCP.Close();
                    return 0;
                }
                // Parse file sizes
                String cNewBuf;
                String[] cMsgSizes;

                // Drops the status line, turns CRLF into CR and splits on spaces and CRs, so
                // tokens alternate between message number and size. "+OK 2\r\n1 120\r\n2
                // 3400\r\n.\r\n" yields ["1","120","2","3400","."].
                int cEnd = recString.IndexOf(crlf, 0);
                cNewBuf = recString.Substring(cEnd + 2).Trim();
                String cEndBlockDot = cNewBuf.Replace("\r\n", "\r");
                cMsgSizes = cEndBlockDot.Split(' ', '\r');

                // never examine more messages than the LIST reply describes
                if (cTotalMsgs > cMsgSizes.Length / 2)
                {
                    cTotalMsgs = cMsgSizes.Length / 2;
                }

                // sizes[k] takes cMsgSizes[2k+1]. With a count of 2, j visits 1 and 3, giving
                // "120" and "3400".
                String[] sizes = new String[cTotalMsgs];
                int j = 1;
                int k = 0;
                while (j < cTotalMsgs*2)
                {
                    sizes[k] = cMsgSizes[j];
                    j += 2;
                    k++;
                }


                ShowProg.ConnectLabel.Visible = false;
                ShowProg.ConnectedLabel.Visible = true;
                // Number of lines of text to be retrieved
                String cLines = GlobalData.gMsgLines.ToString();
                cAcntMsgNo = 1;

                // Messages are fetched by their POP3 number, from 1 up to the capped count.
                while (cAcntMsgNo <= cTotalMsgs)
                {
                    // Integer percentage: message 3 of 8 gives 300 / 8 = 37.
                    ShowProg.progBar1.Value = cAcntMsgNo * 100 / cTotalMsgs;
                    ShowProg.msgText.Text = cAcntMsgNo.ToString();
                    Application.DoEvents();
                    ShowProg.Refresh();

                    // TOP returns the headers plus the requested number of body lines, and the
                    // reply is collected like the LIST reply.
                    sendString = "TOP " + cAcntMsgNo.ToString() + " " + cLines + crlf;
                    bytesSent = Encoding.ASCII.GetBytes(sendString);
                    Send(socketTCP, tlsStream, bytesSent);

                    // now receive the message
                    bytesRec = Receive(socketTCP, tlsStream, bytesReceived, 1024);
                    cMsgBuf = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                    index = cMsgBuf.IndexOf(endMsg);
                    if (index < 0)
                    {
                        while (bytesRec > 0)
                        {
                            bytesRec = Receive(socketTCP, tlsStream, bytesReceived, 1024);
                            cMsgBuf = cMsgBuf + Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                            index = cMsgBuf.IndexOf(endMsg);
                            if (index > 0) break;
                        }
                    }

                    // decide whether to show the header for this connection
                    if (GlobalData.gShowHeaderFlag)
                    {
                        headerEnd = cMsgBuf.IndexOf(crlf + crlf);
                        cCurrentHeader = cMsgBuf.Substring(0, headerEnd);
                    }
                    else
                    {
                        cCurrentHeader = "";
                    }


                    // Get Message Headers
                    String[] cHeaders = new String[4];
                    GetHeaders(ref cMsgBuf, ref cHeaders);

                    // store the headers and the message body
                    tMessageFrom[GlobalData.gMsgCount] = cHeaders[0];
                    tMessageTo[GlobalData.gMsgCount] = cHeaders[1];
                    tMessageSubject[GlobalData.gMsgCount] = cHeaders[2];
                    tMessageDate[GlobalData.gMsgCount] = cHeaders[3];

                    // The size is shown in whole kilobytes, and Convert.ToInt32 rounds half to
                    // even. 3400 bytes gives 3.32, stored as 3; 2560 bytes gives 2.5, stored as 2;
                    // 120 bytes gives 0.
                    Double tDouble = Convert.ToDouble(sizes[cAcntMsgNo-1]) / 1024 ;
                    int tInteger = Convert.ToInt32(tDouble);
                    tMessageSize[GlobalData.gMsgCount] = Convert.ToString(tInteger);
                    tAcntNo[GlobalData.gMsgCount] = Convert.ToString(cCurrentAccount);
                    tMessageNo[GlobalData.gMsgCount] = Convert.ToString(cAcntMsgNo);
                    tMessageAccount[GlobalData.gMsgCount] = title;
                    tMessageSequence[GlobalData.gMsgCount] = Convert.ToString(GlobalData.gMsgCount);

                    // With truncation on, the text is cut at 85 characters per requested line and
                    // marked. With gMsgLines at 20, the limit is 1700 characters.
                    int cCheckSize = 85 * GlobalData.gMsgLines;
                    if (GlobalData.gTruncateFlag && (cMsgBuf.Length > cCheckSize))
                    {
                        cMsgBuf = cMsgBuf.Substring(0, cCheckSize);
                        cMsgBuf += " ...[Truncated]";
                    }
                    tMessageText[GlobalData.gMsgCount] = cMsgBuf;



                    if (GlobalData.gShowHeaderFlag)
                    {
                        GlobalData.gHeader[GlobalData.gMsgCount] = cCurrentHeader;
                    }
                    else
                    {
                        GlobalData.gHeader[GlobalData.gMsgCount] = "";
                    }


                    GlobalData.gMsgCount++;

                    // test for message store overflow
                    if (GlobalData.gMsgCount >= GlobalData.gMaxMessages)
                    {
                        GlobalData.gMsgOflo = true;
                        break;
                    }

                    // Cancel or step leaves the loop before the message number advances; the
                    // session still ends with QUIT below.
                    if (GlobalData.gProgressCancel || GlobalData.gProgressStep)
                        break;
                    cAcntMsgNo++;
                }


                // quit and close
                sendString = "QUIT" + crlf;
                bytesSent = Encoding.ASCII.GetBytes(sendString);
                Send(socketTCP, tlsStream, bytesSent);
                bytesRec = Receive(socketTCP, tlsStream, bytesReceived, bytesReceived.Length);
                recString = Encoding.ASCII.GetString(bytesReceived, 0, bytesRec);
                socketTCP.Shutdown(SocketShutdown.Both);
                socketTCP.Close();
            }
            catch (SocketException)
            {
                socketTCP.Close();
                String cError = "Server not responding " + account;
                GlobalData.gMsgError = true;
                sbConnectLog.Append(cError);
                sbConnectLog.Append(" " + DateTime.Now);
                sbConnectLog.Append(crlf);
            }
            catch (Exception tException)
            {
                socketTCP.Close();
                GlobalData.gMsgError = true;
                String cError = "Exception " + account;
                sbConnectLog.Append(cError + tException.ToString());
                sbConnectLog.Append(" " + DateTime.Now);
                sbConnectLog.Append(crlf);
            }

            sbConnectLog.Append("Number of messages examined = ");
            // Logs the message number minus one, never below 0. After a full loop the message
            // number is the count plus one, so the count itself is logged.
            int i1 = cAcntMsgNo;
            if (i1 < 1) i1 = 1;
            sbConnectLog.Append(Convert.ToString(i1 - 1));
            sbConnectLog.Append(crlf);
            sbConnectLog.Append("Closing Account " + server);
            sbConnectLog.Append(" " + DateTime.Now);
            sbConnectLog.Append(crlf);
            return 0;
        }

        //**************************************************************
        // Asks the server for TLS (STLS, RFC 2595) before the password is sent. A server
        // that does not offer it answers -ERR, and the session stays plain.
        public static SslStream StartTls(Socket socket, String host)
        {
            // The STLS reply is taken from a single Receive of up to 1024 bytes. On +OK, the
            // socket is wrapped in an SslStream that checks the server certificate against host. A
            // failed handshake throws out to MakeConnection's general handler.
            Byte[] reply = new Byte[1024];
            socket.Send(Encoding.ASCII.GetBytes("STLS\r\n"));
            int bytesRec = socket.Receive(reply);
            if (!Encoding.ASCII.GetString(reply, 0, bytesRec).StartsWith("+OK"))
            {
                return null;
            }
            SslStream tls = new SslStream(new NetworkStream(socket));
            tls.AuthenticateAsClient(host);
            return tls;
        }

        // Send and Receive use the TLS stream once StartTls has begun it, else the socket.
        public static int Send(Socket socket, SslStream tls, Byte[] bytes)
        {
            // SslStream.Write returns no count, so the full length is reported as sent.
            if (tls == null) return socket.Send(bytes);
            tls.Write(bytes, 0, bytes.Length);
            return bytes.Length;
        }

        public static int Receive(Socket socket, SslStream tls, Byte[] buffer, int size)
        {
            // Either path can return fewer bytes than a whole reply; MakeConnection loops only for
            // the multi-line LIST and TOP replies.
            if (tls == null) return socket.Receive(buffer, size, SocketFlags.None);
            return tls.Read(buffer, 0, size);
        }

        public int GetHeaders(ref String cMsgBuf, ref String[] cHeaders)
        {
            // Fills cHeaders with From, To, Subject and Date, then cuts the header block and blank
            // line from cMsgBuf and returns 0. Without a blank line it returns 1, leaving
            // "<Invalid Message>" in slot 0 and cMsgBuf empty.
            int i;
            String cEndBlock = "\r\n\r\n";
            // Each token starts with CRLF, so a header name must start a line. Matching runs on an
            // upper-cased copy, so any capitalisation matches, and ASCII decoding keeps positions
            // in the copy aligned with cMsgBuf.
            String[] cToken = { (crlf + "FROM: "), (crlf + "TO: "), (crlf + "SUBJECT: "), (crlf + "DATE: ") };
            for (i = 0; i < 4; i++)
            {
                cHeaders[i] = "";
            }

            int cEnd = cMsgBuf.IndexOf(cEndBlock);
            if (cEnd < 0)
            {
                cHeaders[0] = "<Invalid Message>";
                cMsgBuf = "";
                return 1;
            }

            String cHeaderBuf = cMsgBuf.Substring(0, cEnd).ToUpper();
            int cTrimIndex = cEnd + 4;
            for (i=0; i<4; i++)
            {
                int cHeadStart = cHeaderBuf.IndexOf(cToken[i], 0);
                int cEndStart;
                int cEndHead;
                int cLength;
                if (cHeadStart < 0)
                {
                    // Header is missing 
                    cHeaders[i] = "<Missing>";
                }
                else
                {
                    // The value runs from after the colon to the character before the next CRLF,
                    // so only the first line of a folded header is kept. For "\r\nSUBJECT:
                    // Hi\r\n", the length is 3, giving " Hi" and then "Hi".
                    cEndStart = cMsgBuf.IndexOf(":", cHeadStart);
                    if (cEndStart < 0)
                    {
                        // header is incorrect
                        cHeaders[i] = "<Header Incorrect>";
                    }
                    else
                    {
                        cEndHead = cMsgBuf.IndexOf("\r\n", cEndStart) - 1;
                        if (cEndHead < 0)
                        {
                            // Header is blank 
                            cHeaders[i] = "<Blank>";
                        }
                        else
                        {
                            cLength = cEndHead - cEndStart;
                            if (cLength < 1)
                            {
                                cHeaders[i] = "<Blank>";
                            }
                            else
                            {
                                // trim to a maximum length
                                if (cLength > (78 - (cEndStart - cHeadStart + 1)))
                                {
                                    cLength = 78 - (cEndStart - cHeadStart + 1);
                                }
                                cHeaders[i] = cMsgBuf.Substring(cEndStart + 1,cLength);
                                cHeaders[i] = cHeaders[i].Trim();
                            }
                        }
                    }
                }
            }

            // cTrimIndex skips the four characters of the blank-line separator, so the stored text
            // starts at the body.
            cMsgBuf = cMsgBuf.Remove(0, cTrimIndex);
            return 0;
        }


    }
}
