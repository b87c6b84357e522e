// Stand-in for the internet: a local HTTP server that answers every request with 200 OK and the
// current Date header, for Network.IsInternetConnected and NetworkTime.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityStandIn
{
	public static class ConnectionCheckServer
	{
		// Returns the server's URL.
		public static string Start()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					try
					{
						using TcpClient client = listener.AcceptTcpClient();
						client.ReceiveTimeout = 2000;
						NetworkStream stream = client.GetStream();
						// Read the request up to the blank line that ends its headers.
						StreamReader reader = new StreamReader(stream);
						while (!string.IsNullOrEmpty(reader.ReadLine())) { }
						stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("r")
							+ "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
					}
					catch (Exception) { }
				}
			}) { IsBackground = true }.Start();
			return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		}
	}
}
