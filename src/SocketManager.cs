// TCP link to the game server: frames of [command int32][length int32][protobuf payload], big-endian.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class SocketManager {
	public static readonly SocketManager Instance = new SocketManager();

	public string CurrIP;
	public int CurrPort;
	// Set by the receive thread after a dropped link is opened again; GameLogicManager consumes it on the main thread.
	public volatile bool isReConnectSucessful;

	private volatile TcpClient client;
	private readonly object sendLock = new object();
	private readonly Queue<KeyValuePair<int, byte[]>> received = new Queue<KeyValuePair<int, byte[]>>();

	public bool IsConnceted {
		get { return client != null; }
	}

	public void Connect() {
		if (IsConnceted) {
			return;
		}
		string error = Open();
		if (error != null) {
			Debug.LogError("[Socket] connect " + CurrIP + ":" + CurrPort + " failed: " + error);
		}
	}

	// Enters the game again on the new link, as after a login.
	public void DoReconnectEvent() {
		Debug.Log("[Socket] reconnected to " + CurrIP + ":" + CurrPort);
		Singleton<GameLogicManager>.Instance.ReconnectionGame();
	}

	public void SendMessage<T>(int command, T msg) {
		TcpClient c = client;
		if (c == null) {
			Debug.LogError("[Socket] not connected, message " + command + " dropped");
			return;
		}
		MemoryStream ms = new MemoryStream();
		ms.Write(BitConverterBigEndian.GetBytes(command), 0, 4);
		ms.Write(new byte[4], 0, 4);
		ProtoBuf.Serializer.Serialize(ms, msg);
		byte[] frame = ms.ToArray();
		Buffer.BlockCopy(BitConverterBigEndian.GetBytes(frame.Length - 8), 0, frame, 4, 4);
		try {
			lock (sendLock) {
				c.GetStream().Write(frame, 0, frame.Length);
			}
		} catch (Exception e) {
			Debug.LogError("[Socket] send " + command + " failed: " + e.Message);
			c.Close();
		}
	}

	// Closes the link on purpose: no reconnect, and unread messages are dropped.
	public void Close() {
		TcpClient c = client;
		client = null;
		if (c != null) {
			c.Close();
		}
		lock (received) {
			received.Clear();
		}
		isReConnectSucessful = false;
	}

	public static T ProtoBuf_Deserialize<T>(byte[] data) {
		using (MemoryStream ms = new MemoryStream(data)) {
			return ProtoBuf.Serializer.Deserialize<T>(ms);
		}
	}

	// Next complete message from the receive thread, for the main thread.
	public bool TryGetMessage(out int command, out byte[] data) {
		lock (received) {
			if (received.Count == 0) {
				command = 0;
				data = null;
				return false;
			}
			KeyValuePair<int, byte[]> m = received.Dequeue();
			command = m.Key;
			data = m.Value;
			return true;
		}
	}

	// Opens the link and starts its receive thread; returns the error text or null.
	private string Open() {
		TcpClient c = new TcpClient();
		try {
			if (!c.ConnectAsync(CurrIP, CurrPort).Wait(3000)) {
				c.Close();
				return "timeout";
			}
		} catch (Exception e) {
			c.Close();
			return (e.InnerException ?? e).Message;
		}
		c.NoDelay = true;
		client = c;
		Thread t = new Thread(() => ReceiveLoop(c));
		t.IsBackground = true;
		t.Start();
		return null;
	}

	private void ReceiveLoop(TcpClient c) {
		byte[] buf = new byte[4096];
		int count = 0;
		try {
			NetworkStream s = c.GetStream();
			while (true) {
				if (count == buf.Length) {
					Array.Resize(ref buf, buf.Length * 2);
				}
				int n = s.Read(buf, count, buf.Length - count);
				if (n <= 0) {
					break;
				}
				count += n;
				int pos = 0;
				while (count - pos >= 8) {
					int len = BinaryPrimitives.ReadInt32BigEndian(buf.AsSpan(pos + 4));
					if (len < 0) {
						throw new IOException("bad frame length " + len);
					}
					if (count - pos - 8 < len) {
						break;
					}
					byte[] payload = new byte[len];
					Buffer.BlockCopy(buf, pos + 8, payload, 0, len);
					lock (received) {
						received.Enqueue(new KeyValuePair<int, byte[]>(BinaryPrimitives.ReadInt32BigEndian(buf.AsSpan(pos)), payload));
					}
					pos += 8 + len;
				}
				Buffer.BlockCopy(buf, pos, buf, 0, count - pos);
				count -= pos;
			}
		} catch (Exception) {
		}
		c.Close();
		if (client != c) {
			return;
		}
		client = null;
		// The link dropped: try to open it again a few times, two seconds apart.
		for (int i = 0; i < 5 && client == null; i++) {
			Thread.Sleep(2000);
			if (client == null && Open() == null) {
				isReConnectSucessful = true;
			}
		}
	}
}
