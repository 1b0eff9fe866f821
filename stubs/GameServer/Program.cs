// Stand-in for the studio's web server and game server: for now a TCP skeleton on 127.0.0.1 that answers pings.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoCode;

public static class Program {
	public static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 9000;
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("game server on 127.0.0.1:" + port);
		while (true) {
			TcpClient c = listener.AcceptTcpClient();
			new Thread(() => Serve(c)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient c) {
		try {
			NetworkStream s = c.GetStream();
			byte[] head = new byte[8];
			while (ReadFull(s, head)) {
				int command = BinaryPrimitives.ReadInt32BigEndian(head);
				byte[] payload = new byte[BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
				if (!ReadFull(s, payload)) {
					break;
				}
				if (command == ProtocolCommand.protobuf_Ping) {
					Send(s, command, SocketManager.ProtoBuf_Deserialize<C2SPING>(payload));
				} else {
					Console.WriteLine("unhandled command " + command);
				}
			}
		} catch (IOException) {
		}
		c.Close();
	}

	static bool ReadFull(NetworkStream s, byte[] buf) {
		for (int got = 0; got < buf.Length; ) {
			int n = s.Read(buf, got, buf.Length - got);
			if (n <= 0) {
				return false;
			}
			got += n;
		}
		return true;
	}

	static void Send<T>(NetworkStream s, int command, T msg) {
		MemoryStream ms = new MemoryStream();
		ProtoBuf.Serializer.Serialize(ms, msg);
		byte[] frame = new byte[8 + ms.Length];
		BinaryPrimitives.WriteInt32BigEndian(frame, command);
		BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), (int)ms.Length);
		ms.ToArray().CopyTo(frame, 8);
		s.Write(frame, 0, frame.Length);
	}
}
