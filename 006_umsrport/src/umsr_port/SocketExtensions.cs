/*
 * Adds a Connect overload that waits at most the given timeout for an asynchronous connect, and
 * closes and disposes the socket if that time runs out.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace umsr_port
{
	public static class SocketExtensions
	{
		public static void Connect(this Socket socket, IPEndPoint endpoint, TimeSpan timeout)
		{
			var result = socket.BeginConnect(endpoint, null, null);

			if (result.AsyncWaitHandle.WaitOne(timeout, true))
			{
				socket.EndConnect(result);
			}
			else
			{
				socket.Close();
				socket.Dispose();
				socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
			}
		}
	}
}
