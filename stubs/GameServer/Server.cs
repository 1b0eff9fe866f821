// Stand-in for the studio's game server: a TCP listener on 127.0.0.1 serving one Session per client.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer {
	public static class Server {
		static TcpListener listener;
		static readonly List<Session> sessions = new List<Session>();

		// Loads the tables, listens on port (0 picks a free one) and returns the port.
		public static int Start(int port) {
			Session.LoadTables();
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			listener = l;
			new Thread(() => Accept(l)) { IsBackground = true }.Start();
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		// Stops listening and drops every client.
		public static void Stop() {
			if (listener != null) {
				listener.Stop();
				listener = null;
			}
			lock (sessions) {
				foreach (Session s in sessions) {
					s.Close();
				}
				sessions.Clear();
			}
		}

		static void Accept(TcpListener l) {
			try {
				while (true) {
					Session s = new Session(l.AcceptTcpClient());
					lock (sessions) {
						sessions.Add(s);
					}
					new Thread(() => {
						s.Run();
						lock (sessions) {
							sessions.Remove(s);
						}
					}) { IsBackground = true }.Start();
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}
	}
}
