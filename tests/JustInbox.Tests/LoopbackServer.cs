/*
 * Accepts connections on the loopback address one after another on a background thread, hands each
 * stream to the subclass's Session and closes the socket when Session returns. A socket, I/O or
 * disposed-object exception ends the loop quietly, which is how stopping the listener in Dispose
 * ends the thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace JustInbox.Tests
{
	/// <summary>
	/// A responder on 127.0.0.1 and a free port: it takes one connection at a time and hands its
	/// stream to Session until Dispose.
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
			// Port 0 let the system choose a free port; this reads the one it assigned once the
			// constructor started listening.
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		protected abstract void Session(Stream stream);

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (Socket socket = listener.AcceptSocket())
					{
						Session(new NetworkStream(socket));
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		protected static void Send(Stream stream, string line)
		{
			SendRaw(stream, line + "\r\n");
		}

		protected static void SendRaw(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}
