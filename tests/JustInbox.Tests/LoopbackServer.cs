using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace JustInbox.Tests
{
	/// <summary>
	/// A responder on 127.0.0.1 and a free port: it takes one connection at a time and hands it
	/// to Session until Dispose.
	/// </summary>
	public abstract class LoopbackServer : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

		protected LoopbackServer()
		{
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		protected abstract void Session(Socket socket);

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (Socket socket = listener.AcceptSocket())
					{
						Session(socket);
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		protected static void Send(Socket socket, string line)
		{
			SendRaw(socket, line + "\r\n");
		}

		protected static void SendRaw(Socket socket, string text)
		{
			socket.Send(Encoding.ASCII.GetBytes(text));
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}
