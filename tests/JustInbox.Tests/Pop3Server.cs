using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace JustInbox.Tests
{
	/// <summary>
	/// A small POP3 responder on 127.0.0.1 for the tests: mailboxes by user and password, and the
	/// commands the program sends (USER, PASS, STAT, LIST, TOP, DELE, QUIT). DELE takes effect at
	/// QUIT, as in POP3. Each command is kept in Commands as "user: COMMAND".
	/// </summary>
	public sealed class Pop3Server : LoopbackServer
	{
		public readonly List<string> Commands = new List<string>();
		public readonly Dictionary<string, List<string>> Boxes = new Dictionary<string, List<string>>();
		public readonly HashSet<int> RefuseDele = new HashSet<int>();
		private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
		public void AddBox(string user, string password, params string[] messages)
		{
			lock (Boxes)
			{
				passwords[user] = password;
				Boxes[user] = new List<string>(messages);
			}
		}

		public static string Message(string from, string subject, string body)
		{
			return "From: " + from + "\r\nTo: me@example.com\r\nSubject: " + subject
				+ "\r\nDate: Mon, 14 Dec 2026 09:00:00 +0000\r\n\r\n" + body;
		}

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

		protected override void Session(Socket socket)
		{
			string user = "";
			List<string> box = null;
			HashSet<int> deleted = new HashSet<int>();
			Send(socket, "+OK ready");
			byte[] buffer = new byte[4096];
			string pending = "";
			while (true)
			{
				int n;
				try
				{
					n = socket.Receive(buffer);
				}
				catch (SocketException)
				{
					return;
				}
				if (n == 0)
				{
					return;
				}
				pending += Encoding.ASCII.GetString(buffer, 0, n);
				int end;
				while ((end = pending.IndexOf("\r\n")) >= 0)
				{
					string line = pending.Substring(0, end);
					pending = pending.Substring(end + 2);
					string[] words = line.Split(' ');
					string verb = words[0].ToUpperInvariant();
					lock (Commands)
					{
						Commands.Add((verb == "USER" && words.Length > 1 ? words[1] : user) + ": " + line);
					}
					switch (verb)
					{
						case "USER":
							user = words.Length > 1 ? words[1] : "";
							Send(socket, "+OK");
							break;
						case "PASS":
							lock (Boxes)
							{
								string password;
								if (passwords.TryGetValue(user, out password) && words.Length > 1 && words[1] == password)
								{
									box = Boxes[user];
									Send(socket, "+OK logged in");
								}
								else
								{
									Send(socket, "-ERR invalid password");
								}
							}
							break;
						case "STAT":
							Send(socket, "+OK " + box.Count + " " + Total(box) + "");
							break;
						case "LIST":
							StringBuilder list = new StringBuilder("+OK " + box.Count + " messages\r\n");
							for (int i = 0; i < box.Count; i++)
							{
								list.Append((i + 1) + " " + box[i].Length + "\r\n");
							}
							SendRaw(socket, list + ".\r\n");
							break;
						case "TOP":
							string message = box[int.Parse(words[1]) - 1];
							int split = message.IndexOf("\r\n\r\n");
							List<string> lines = new List<string>(message.Substring(split + 4).Split(new string[] { "\r\n" }, StringSplitOptions.None));
							int keep = Math.Min(lines.Count, int.Parse(words[2]));
							SendRaw(socket, "+OK\r\n" + message.Substring(0, split + 4) + string.Join("\r\n", lines.GetRange(0, keep).ToArray()) + "\r\n.\r\n");
							break;
						case "DELE":
							int number = int.Parse(words[1]);
							if (RefuseDele.Contains(number))
							{
								Send(socket, "-ERR cannot delete");
							}
							else
							{
								deleted.Add(number);
								Send(socket, "+OK deleted");
							}
							break;
						case "QUIT":
							if (box != null)
							{
								lock (Boxes)
								{
									for (int i = box.Count; i >= 1; i--)
									{
										if (deleted.Contains(i))
										{
											box.RemoveAt(i - 1);
										}
									}
								}
							}
							Send(socket, "+OK bye");
							return;
						default:
							Send(socket, "-ERR unknown");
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
