/*
 * Tests the TCP client SocketManager, the message center and the message box, against either
 * GameServer.Server on a free port or a raw loopback peer. Frame and Read build and parse the wire
 * format: a 4-byte big-endian command, a 4-byte big-endian payload length, then the protobuf
 * payload. Replies are read on a socket thread and reach observers only as frames step, so Until
 * steps zero-time frames while it polls. Dispose closes the socket and stops the server after
 * every test.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Server = GameServer.Server;

public class NetworkTests : IDisposable
{
	public NetworkTests() { Engine.Reset(); }

	public void Dispose()
	{
		SocketManager.Instance.Close();
		Server.Stop();
	}

	static void Connect(int port)
	{
		SocketManager.Instance.CurrIP = "127.0.0.1";
		SocketManager.Instance.CurrPort = port;
		SocketManager.Instance.Connect();
	}

	// a raw peer in place of the server, for the bytes on the wire
	static NetworkStream Peer()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// Connect must run before AcceptTcpClient, which blocks until the client arrives.
		Connect(((IPEndPoint)listener.LocalEndpoint).Port);
		var peer = listener.AcceptTcpClient().GetStream();
		listener.Stop();
		// The three-second read timeout makes a missing frame fail the test instead of hanging it.
		peer.ReadTimeout = 3000;
		return peer;
	}

	// the GameLaunch managers (message center, game logic, message box, tables), without the ServerManager download
	static void Managers()
	{
		Scenes.Register();
		SceneManager.LoadScene("GameLaunch");
		// The object is destroyed before the first step, so its Start never runs.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("ServerManager"));
		Engine.Step(0f);
	}

	// frames of no time until the condition holds: replies come in on the socket thread
	internal static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			// The test fails after five seconds. The 2 ms sleep gives the socket thread time to
			// receive.
			Assert.True(clock.ElapsedMilliseconds < 5000, "no reply in time");
			Thread.Sleep(2);
			Engine.Step(0f);
		}
	}

	static void Seconds(float seconds, float frame = 0.5f)
	{
		// Rounding matters because 0.9 / 0.1 is slightly under 9 in floating point and would
		// truncate to 8 steps.
		for (int i = (int)Math.Round(seconds / frame); i > 0; i--) Engine.Step(frame);
	}

	static byte[] Frame<T>(int command, T msg)
	{
		var ms = new MemoryStream();
		ProtoBuf.Serializer.Serialize(ms, msg);
		byte[] payload = ms.ToArray();
		return BitConverterBigEndian.GetBytes(command).Concat(BitConverterBigEndian.GetBytes(payload.Length)).Concat(payload).ToArray();
	}

	static (int command, byte[] payload) Read(NetworkStream peer)
	{
		byte[] head = new byte[8];
		// ReadExactly waits for all 8 header bytes. The payload length is bytes 4 to 7, and the
		// command is bytes 0 to 3.
		peer.ReadExactly(head);
		byte[] payload = new byte[BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
		peer.ReadExactly(payload);
		return (BinaryPrimitives.ReadInt32BigEndian(head), payload);
	}

	static UIMessageBox Box { get { return Singleton<UIMessageBox>.Instance; } }
	static string Text(GameObject box) { return box.transform.Find("Label").GetComponent<UILabel>().text; }

	// the prompt GameLogicManager shows for the server's answer to one request
	static string PromptFor<T>(int command, T msg)
	{
		// The label is cleared first so the wait only ends on the text of this reply.
		Box.prompt.transform.Find("Label").GetComponent<UILabel>().text = "";
		SocketManager.Instance.SendMessage(command, msg);
		Until(() => Text(Box.prompt) != "");
		return Text(Box.prompt);
	}

	/// <summary>
	/// Random names keep repeated runs against the same server from colliding.
	/// </summary>
	static string NewName() { return "P" + Guid.NewGuid().ToString("N").Substring(0, 10); }

	[Fact]
	public void ServerErrorsShowAsTheirTextsAndUpPropsWritesTheGold()
	{
		Connect(Server.Start(0));
		Managers();
		string taken = NewName();
		// The name is taken directly on the server, so the client's request with it is refused.
		GameServer.Accounts.CreateRole("u" + NewName(), taken, "role_man_1", 0);
		Assert.Equal("This nickname is already taken", PromptFor(ProtocolCommand.protobuf_CreatRole, new C2SCreatRole { accountId = "u" + NewName(), nickName = taken }));
		// codes without a text of their own show their number
		Assert.Equal("1001", PromptFor(ProtocolCommand.protobuf_BuyItem, new C2SBuyItem { itemID = 2 }));

		// With a role created, the next purchase gets past the 1001 error to the gold check.
		SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_CreatRole, new C2SCreatRole { accountId = "u" + NewName(), nickName = NewName() });
		Assert.Equal("Not enough gold", PromptFor(ProtocolCommand.protobuf_BuyItem, new C2SBuyItem { itemID = 3 }));
		// The second prop is the gold, 1000. Buying item 2 leaves 200, so the callback reports
		// total 200 and change -800.
		PlayerData.Instance.role_mine = new ProtoCode.RoleInfo { props = { 1, 1000, 0 } };
		int refreshed = 0;
		Callback count = () => refreshed++;
		// The counter is added to the event and removed again afterwards, and the info callback is
		// set back to null, so neither leaks into later code.
		PlayerData.Instance.OnRefreshPlayerPropCallback += count;
		int[] goldChange = null;
		PlayerData.Instance.OnRefreshPlayerInfoCallback = (total, change) => goldChange = new[] { total, change };
		SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_BuyItem, new C2SBuyItem { itemID = 2 });
		Until(() => refreshed == 1);
		Assert.Equal(200, PlayerData.Instance.gold);
		Assert.Equal(new[] { 200, -800 }, goldChange);
		PlayerData.Instance.OnRefreshPlayerPropCallback -= count;
		PlayerData.Instance.OnRefreshPlayerInfoCallback = null;

		// the OK box shows an error's text from the error table
		ID_BUTTON? clicked = null;
		Box.ShowErrorMessage(1005, id => clicked = id);
		Assert.True(Box.promptWithOK.activeSelf);
		Assert.Equal("Item not found", Text(Box.promptWithOK));
		Box.ClickOK();
		Assert.False(Box.promptWithOK.activeSelf);
		Assert.Equal(ID_BUTTON.ID_OK, clicked);
	}

	[Fact]
	public void MessageBoxShowsLoadingAfterOneSecondThenTheTimeoutAndItsPrompts()
	{
		Managers();
		Box.ShowLoadingMessage();
		// Loading is still hidden at 0.9 s and shown at 1.1 s.
		Seconds(0.9f, 0.1f);
		Assert.False(Box.loading.activeSelf);
		Seconds(0.2f, 0.1f);
		Assert.True(Box.loading.activeSelf);
		// At 5.9 s there is no prompt; by 6.2 s the loading is replaced by the timeout prompt.
		Seconds(4.8f, 0.1f);
		Assert.False(Box.prompt.activeSelf);
		Seconds(0.3f, 0.1f);
		Assert.False(Box.loading.activeSelf);
		Assert.True(Box.prompt.activeSelf);
		Assert.Equal("Connection timed out", Text(Box.prompt));

		Seconds(0.4f, 0.1f);
		// The prompt is at full scale 0.4 s in and gone by 1.6 s.
		Assert.Equal(Vector3.one, Box.prompt.transform.localScale);
		Seconds(1.2f, 0.1f);
		Assert.False(Box.prompt.activeSelf);

		Box.ShowMessageContent("moved", MB_TYPE.MB_POSITION_TEXT);
		Seconds(0.6f, 0.1f);
		// A position text has risen to y 100 after 0.6 s and is hidden by 1.1 s.
		Assert.Equal(100f, Box.prompt.transform.localPosition.y);
		Seconds(0.5f, 0.1f);
		Assert.False(Box.prompt.activeSelf);

		// a reply before the second is up keeps the loading hidden
		Box.ShowLoadingMessage();
		Box.StopLoadingMessage();
		Seconds(2f);
		Assert.False(Box.loading.activeSelf);
	}

	[Fact]
	public void FramesJoinedInOneReadOrSplitOverTwoReachTheObserversUntilRemoved()
	{
		var peer = Peer();
		// A MessageCenter on a bare object is enough to dispatch socket frames.
		var center = new GameObject("MessageCenter").AddComponent<MessageCenter>();
		var got = new List<string>();
		Callback_NetMessage_Handle a = d => got.Add("a" + SocketManager.ProtoBuf_Deserialize<S2CEnterLobby>(d).matchWillTime);
		Callback_NetMessage_Handle b = d => got.Add("b" + SocketManager.ProtoBuf_Deserialize<S2CEnterLobby>(d).matchWillTime);
		center.addObserver(ProtocolCommand.protobuf_EnterLobby, a);
		center.addObserver(ProtocolCommand.protobuf_EnterLobby, b);

		peer.Write(Frame(ProtocolCommand.protobuf_EnterLobby, new S2CEnterLobby { matchWillTime = 1 })
			.Concat(Frame(ProtocolCommand.protobuf_EnterLobby, new S2CEnterLobby { matchWillTime = 300 })).ToArray());
		Until(() => got.Count == 4);
		// Both frames arrive in one write, and each observer is called in the order added, once
		// for each frame.
		Assert.Equal(new[] { "a1", "b1", "a300", "b300" }, got);

		got.Clear();
		center.removeObserver(ProtocolCommand.protobuf_EnterLobby, a);
		byte[] split = Frame(ProtocolCommand.protobuf_EnterLobby, new S2CEnterLobby { matchWillTime = 70000 });
		// Nine bytes are the full 8-byte header and the first payload byte, so the frame is
		// incomplete.
		peer.Write(split, 0, 9);
		// The sleep and step give the socket thread a chance to deliver; nothing may reach the
		// observer before the rest arrives.
		Thread.Sleep(100);
		Engine.Step(0f);
		Assert.Empty(got);
		peer.Write(split, 9, split.Length - 9);
		Until(() => got.Count == 1);
		Assert.Equal("b70000", got[0]);

		// what the client sends is framed the same way
		SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_QueryRank, new C2SQueryRank { type = 3 });
		var (command, payload) = Read(peer);
		Assert.Equal(ProtocolCommand.protobuf_QueryRank, command);
		Assert.Equal(3, SocketManager.ProtoBuf_Deserialize<C2SQueryRank>(payload).type);
	}

	[Fact]
	public void GameLogicManagerPingsEveryFifteenSecondsWhileConnected()
	{
		new GameObject("Managers", typeof(MessageCenter), typeof(GameLogicManager));
		// Twenty seconds pass with no connection before the peer connects, and the next ping still
		// comes only 15 s after connecting.
		Seconds(20f);
		var peer = Peer();
		Seconds(14.5f);
		// The sleep lets any sent bytes reach the peer before Available is checked.
		Thread.Sleep(100);
		Assert.Equal(0, peer.Socket.Available);
		Seconds(0.5f);
		// Exactly one ping frame arrives, with nothing after it.
		Assert.Equal((ProtocolCommand.protobuf_Ping, 0), (Read(peer).command, peer.Socket.Available));
		Seconds(14.5f);
		Thread.Sleep(100);
		Assert.Equal(0, peer.Socket.Available);
		Seconds(0.5f);
		Assert.Equal(ProtocolCommand.protobuf_Ping, Read(peer).command);
	}
}
