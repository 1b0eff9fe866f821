// Stand-in for the studio's web server: HTTP on 127.0.0.1 serving the server-post files of a folder and the account login, and taking the client's error log.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer {
	public static class WebServer {
		// Serves folder (stubs/GameServer/www when null) on port (0 picks a free one); returns the port.
		public static int Start(int port, string folder = null) {
			folder = Path.GetFullPath(folder ?? Path.Combine(UnityEngine.Engine.AssetsRoot, "..", "stubs", "GameServer", "www"));
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			new Thread(() => {
				while (true) {
					TcpClient c = l.AcceptTcpClient();
					new Thread(() => Serve(c, folder)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		// One request per link: POST /log prints the posted log, GET /login?uid=U answers the account and its role, any other path a file of the folder.
		static void Serve(TcpClient c, string folder) {
			using (c) {
				try {
					NetworkStream s = c.GetStream();
					// Latin1 reads each byte as one char, so the body's bytes come back whole
					StreamReader r = new StreamReader(s, Encoding.Latin1);
					string[] request = (r.ReadLine() ?? "").Split(' ');
					int length = 0;
					for (string h; !string.IsNullOrEmpty(h = r.ReadLine()); ) {
						if (h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(h.Substring(15));
					}
					Uri uri = new Uri("http://127.0.0.1" + (request.Length > 1 && request[1].StartsWith("/") ? request[1] : "/"));
					string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
					string body = null;
					if (request[0] == "POST" && uri.AbsolutePath == "/log") {
						char[] posted = new char[length];
						r.ReadBlock(posted, 0, length);
						Console.WriteLine("[GameServer] client log\n" + Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(posted)).TrimStart('\uFEFF'));
						body = "";
					} else if (uri.AbsolutePath == "/login") {
						body = Login(System.Web.HttpUtility.ParseQueryString(uri.Query)["uid"]);
					} else if (file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file)) {
						body = File.ReadAllText(file);
					}
					byte[] b = Encoding.UTF8.GetBytes(body ?? "");
					string head = "HTTP/1.1 " + (body == null ? "404 Not Found" : "200 OK") + "\r\nContent-Type: application/json\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n";
					s.Write(Encoding.ASCII.GetBytes(head));
					s.Write(b);
				} catch (IOException) {
				}
			}
		}

		static string Login(string uid) {
			Account a = Accounts.Login(uid);
			ProtoCode.RoleInfo role = a.role;
			return JsonSerializer.Serialize(new { uid = a.uid, role = role == null ? null : new { role.roleID, role.modelID, a.nickName, role.props } });
		}
	}
}
