/*
 * Receives SMTP in one session per connection. The session switches between command mode, which
 * answers each CRLF-ended line, and data mode, which gathers text up to a line holding only ".".
 * Each finished message is stored in Mails under the lock, with the last RCPT address before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JustInbox.Tests
{
	/// <summary>
	/// A small SMTP receiver on 127.0.0.1 for the tests: it accepts every mail and keeps each one
	/// as "RCPT|DATA" in Mails.
	/// </summary>
	public sealed class SmtpServer : LoopbackServer
	{
		public readonly List<string> Mails = new List<string>();

		protected override void Session(Stream stream)
		{
			Send(stream, "220 localhost ready");
			// rcpt keeps only the last RCPT address, so a mail to several recipients is stored
			// under the final one.
			string pending = "", rcpt = "";
			bool data = false;
			byte[] buffer = new byte[4096];
			int n;
			while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				pending += Encoding.ASCII.GetString(buffer, 0, n);
				if (data)
				{
					// The stored text stops before the terminating CRLF.CRLF. Anything after the
					// terminator stays in pending for the command loop below.
					int end = pending.IndexOf("\r\n.\r\n");
					if (end < 0)
					{
						// Until the terminator arrives, each read only adds to pending.
						continue;
					}
					lock (Mails)
					{
						Mails.Add(rcpt + "|" + pending.Substring(0, end));
					}
					pending = pending.Substring(end + 5);
					data = false;
					Send(stream, "250 OK queued");
				}
				int eol;
				// Once DATA is seen, the !data test stops command parsing, so the lines after it
				// stay in pending as message text.
				while (!data && (eol = pending.IndexOf("\r\n")) >= 0)
				{
					string line = pending.Substring(0, eol);
					pending = pending.Substring(eol + 2);
					string verb = line.Split(' ')[0].ToUpperInvariant();
					if (verb == "EHLO" || verb == "HELO")
					{
						Send(stream, "250 localhost");
					}
					else if (verb == "RCPT")
					{
						// "RCPT TO:<x@y>" gives "x@y": the text after the colon, with angle
						// brackets and spaces trimmed.
						rcpt = line.Substring(line.IndexOf(':') + 1).Trim('<', '>', ' ');
						Send(stream, "250 OK");
					}
					else if (verb == "DATA")
					{
						data = true;
						Send(stream, "354 go ahead");
					}
					else if (verb == "QUIT")
					{
						Send(stream, "221 bye");
						return;
					}
					else
					{
						// Any other command, such as MAIL, is answered 250.
						Send(stream, "250 OK");
					}
				}
			}
		}
	}
}
