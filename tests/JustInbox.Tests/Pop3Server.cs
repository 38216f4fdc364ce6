/*
 * Runs one POP3 session for each connection that LoopbackServer hands it. It reads ASCII lines
 * ending in CRLF, logs each one and answers from the box of the user who logged in. Tests set up
 * boxes, passwords, TLS and refused deletes before a session runs, and afterwards read the log and
 * the boxes. Boxes and Commands are locked wherever they are touched, so tests and sessions can
 * use them at the same time. Each session keeps its own user, box and set of messages marked for
 * deletion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace JustInbox.Tests
{
	/// <summary>
	/// A small POP3 responder on 127.0.0.1 for the tests: mailboxes by user and password, and the
	/// commands the program sends (STLS, USER, PASS, STAT, LIST, TOP, DELE, QUIT). DELE takes effect
	/// at QUIT, as in POP3. Each command is kept in Commands as "user: COMMAND".
	/// </summary>
	public sealed class Pop3Server : LoopbackServer
	{
		/// <summary>
		/// A line sent before any USER is logged under the empty user name.
		/// </summary>
		public readonly List<string> Commands = new List<string>();
		public readonly Dictionary<string, List<string>> Boxes = new Dictionary<string, List<string>>();
		/// <summary>
		/// These are 1-based message numbers. DELE on one of them gets -ERR and the message stays
		/// in its box.
		/// </summary>
		public readonly HashSet<int> RefuseDele = new HashSet<int>();
		private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
		/// <summary>
		/// Stays null until OfferTls runs. While it is set, STLS is accepted and PASS is refused on
		/// a plain stream.
		/// </summary>
		private X509Certificate2 certificate;

		/// <summary>
		/// Offers STLS with a certificate for localhost, which it puts in the Mono trust store of the
		/// options folder, and from then on takes no password before TLS.
		/// </summary>
		public void OfferTls()
		{
			// The pem and pfx files are read from the folder of the test assembly.
			string folder = Path.GetDirectoryName(typeof(Pop3Server).Assembly.Location);
			string trust = Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), ".mono", "new-certs", "Trust");
			Directory.CreateDirectory(trust);
			// Mono's TLS finds a trusted certificate by OpenSSL's hash of its subject.
			File.Copy(Path.Combine(folder, "localhost.pem"), Path.Combine(trust, "ce275665.0"));
			certificate = new X509Certificate2(Path.Combine(folder, "localhost.pfx"), "");
		}

		/// <summary>
		/// Calling this again for a user replaces that user's password and box.
		/// </summary>
		public void AddBox(string user, string password, params string[] messages)
		{
			lock (Boxes)
			{
				passwords[user] = password;
				Boxes[user] = new List<string>(messages);
			}
		}

		/// <summary>
		/// The blank line between headers and body is what TOP splits on.
		/// </summary>
		public static string Message(string from, string subject, string body)
		{
			return "From: " + from + "\r\nTo: me@example.com\r\nSubject: " + subject
				+ "\r\nDate: Mon, 14 Dec 2026 09:00:00 +0000\r\n\r\n" + body;
		}

		/// <summary>
		/// The "user: " prefix is removed: for user u, the entry "u: USER u" comes back as "USER
		/// u".
		/// </summary>
		public List<string> CommandsOf(string user)
		{
			List<string> found = new List<string>();
			lock (Commands)
			{
				foreach (string command in Commands)
				{
					if (command.StartsWith(user + ": "))
					{
						found.Add(command.Substring(user.Length + 2));
					}
				}
			}
			return found;
		}

		protected override void Session(Stream stream)
		{
			string user = "";
			List<string> box = null;
			// These are 1-based numbers marked by DELE. They are removed from the box only at
			// QUIT.
			HashSet<int> deleted = new HashSet<int>();
			Send(stream, "+OK ready");
			byte[] buffer = new byte[4096];
			// Holds text after the last CRLF until the rest of the line arrives in a later read.
			string pending = "";
			while (true)
			{
				int n;
				try
				{
					n = stream.Read(buffer, 0, buffer.Length);
				}
				catch (IOException)
				{
					// A failed read or the end of the stream ends the session without QUIT, so the
					// deletions marked in it are dropped.
					return;
				}
				if (n == 0)
				{
					return;
				}
				pending += Encoding.ASCII.GetString(buffer, 0, n);
				int end;
				// The loop handles every complete line in pending, so several commands may arrive
				// in one read.
				while ((end = pending.IndexOf("\r\n")) >= 0)
				{
					string line = pending.Substring(0, end);
					pending = pending.Substring(end + 2);
					string[] words = line.Split(' ');
					string verb = words[0].ToUpperInvariant();
					lock (Commands)
					{
						// A USER line is logged under its own argument. Every other line goes
						// under the user set by the last USER.
						Commands.Add((verb == "USER" && words.Length > 1 ? words[1] : user) + ": " + line);
					}
					switch (verb)
					{
						// Without a certificate, the guard fails and STLS falls through to the
						// default answer, -ERR unknown.
						case "STLS" when certificate != null:
							// The +OK goes out in plain text before the handshake. From then on
							// every read and Send uses the TLS stream.
							Send(stream, "+OK begin TLS");
							SslStream tls = new SslStream(stream);
							tls.AuthenticateAsServer(certificate);
							stream = tls;
							break;
						case "USER":
							user = words.Length > 1 ? words[1] : "";
							Send(stream, "+OK");
							break;
						case "PASS":
							lock (Boxes)
							{
								string password;
								if (certificate != null && !(stream is SslStream))
								{
									Send(stream, "-ERR no password before TLS");
								}
								else if (passwords.TryGetValue(user, out password) && words.Length > 1 && words[1] == password)
								{
									// box is the shared list itself, so QUIT's removals change
									// Boxes[user].
									box = Boxes[user];
									Send(stream, "+OK logged in");
								}
								else
								{
									Send(stream, "-ERR invalid password");
								}
							}
							break;
						case "STAT":
							// The size of the box is the total string length of its messages.
							Send(stream, "+OK " + box.Count + " " + Total(box) + "");
							break;
						case "LIST":
							StringBuilder list = new StringBuilder("+OK " + box.Count + " messages\r\n");
							for (int i = 0; i < box.Count; i++)
							{
								// Each line is a 1-based number and the length of that message,
								// and a line holding "." ends the list.
								list.Append((i + 1) + " " + box[i].Length + "\r\n");
							}
							SendRaw(stream, list + ".\r\n");
							break;
						case "TOP":
							// TOP n k sends the headers, the blank line and the first k lines of
							// message n. For a body of "a\r\nb\r\nc", TOP 1 1 sends the headers,
							// the blank line and "a". Math.Min caps k at the number of body lines.
							string message = box[int.Parse(words[1]) - 1];
							int split = message.IndexOf("\r\n\r\n");
							List<string> lines = new List<string>(message.Substring(split + 4).Split(new string[] { "\r\n" }, StringSplitOptions.None));
							int keep = Math.Min(lines.Count, int.Parse(words[2]));
							SendRaw(stream, "+OK\r\n" + message.Substring(0, split + 4) + string.Join("\r\n", lines.GetRange(0, keep).ToArray()) + "\r\n.\r\n");
							break;
						case "DELE":
							int number = int.Parse(words[1]);
							if (RefuseDele.Contains(number))
							{
								Send(stream, "-ERR cannot delete");
							}
							else
							{
								deleted.Add(number);
								Send(stream, "+OK deleted");
							}
							break;
						case "QUIT":
							if (box != null)
							{
								lock (Boxes)
								{
									// Removal runs from the end so that the numbers still to be
									// checked do not shift. For example, marking 1 and 3 out of 3
									// removes index 2 first and then index 0.
									for (int i = box.Count; i >= 1; i--)
									{
										if (deleted.Contains(i))
										{
											box.RemoveAt(i - 1);
										}
									}
								}
							}
							Send(stream, "+OK bye");
							return;
						default:
							Send(stream, "-ERR unknown");
							break;
					}
				}
			}
		}

		private static int Total(List<string> box)
		{
			int total = 0;
			foreach (string message in box)
			{
				total += message.Length;
			}
			return total;
		}
	}
}
