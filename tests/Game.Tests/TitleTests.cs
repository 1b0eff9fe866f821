/*
 * Drives the title scene end to end against a local game server, or in one test a bare TCP
 * listener, and also checks the rank award button, the rank countdown and the timer manager on
 * their own. Open loads the launch managers, connects the socket, lets an entry action fill
 * PlayerData and then loads the title. Enter builds on Open with a new server role. The UI is then
 * driven with Host clicks and Engine steps, and Until waits for server replies. Every test starts
 * from Engine.Reset, and Dispose closes the socket before stopping the server.
 */
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ProtoCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static NetworkTests;
using Accounts = GameServer.Accounts;
using Server = GameServer.Server;

public class TitleTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test begins on a reset engine.
	/// </summary>
	public TitleTests() { Engine.Reset(); }

	public void Dispose()
	{
		SocketManager.Instance.Close();
		Server.Stop();
	}

	// the GameLaunch managers linked to port, the player set up by enter, then the title scene
	static void Open(int port, Action enter)
	{
		Scenes.Register();
		SceneManager.LoadScene("GameLaunch");
		// The launch scene's ServerManager object is removed, then the socket is pointed at
		// loopback and the given port before it connects.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("ServerManager"));
		SocketManager.Instance.CurrIP = "127.0.0.1";
		SocketManager.Instance.CurrPort = port;
		SocketManager.Instance.Connect();
		// Both refresh callbacks are cleared before enter runs, so replies that arrive while enter
		// waits reach no handler left by the launch scene.
		PlayerData.Instance.OnRefreshPlayerPropCallback = null;
		PlayerData.Instance.OnRefreshPlayerInfoCallback = null;
		enter();
		SceneManager.LoadScene("Title_NGUI");
		// One zero-length step lets the freshly loaded title run its first frame before any label
		// is read.
		Engine.Step(0f);
	}

	// a new role on the server stand-in, entered as the login scene would
	static GameServer.Account Enter()
	{
		// Ten hex characters of a new GUID give each role a unique name, so roles left by earlier
		// tests never collide.
		string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
		var a = Accounts.CreateRole("u" + name, name, "role_man_1", 1000);
		Open(Server.Start(0), () =>
		{
			PlayerData.Instance.nickName = name;
			PlayerData.Instance.role_mine = new ProtoCode.RoleInfo { roleID = a.role.roleID, modelID = "role_man_1", props = { 1, 1000, 0 } };
			// The dictionary is emptied first so the wait below can only pass once the enter-game
			// reply has filled it again.
			PlayerData.Instance.itemDict.Clear();
			SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_EnterGame, new C2SEnterGame { roleId = a.role.roleID });
			Until(() => PlayerData.Instance.itemDict.Count > 0);
		});
		return a;
	}

	static string Label(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
	static bool Shown(string path) { return GameObject.Find("/" + path) != null; }
	static string Digits(RankCountDown c) { return string.Concat(new[] { c.day00, c.day01, c.hour00, c.hour01, c.min00, c.min01, c.sec00, c.sec01 }.Select(t => t.text)); }
	static UIStoreItem[] Rows() { return UnityEngine.Object.FindObjectsOfType<UIStoreItem>(); }
	/// <summary>
	/// A visible buy panel wins over a visible equipped mark, and a row showing neither counts as
	/// idle.
	/// </summary>
	static string State(UIStoreItem r) { return r.buyInfo.activeSelf ? "buy" : r.btnChooseYes.activeSelf ? "use" : "idle"; }

	[Fact]
	public void TitleShowsThePlayerFollowsTheGoldAndGoesThroughTheLobbyToTheRoom()
	{
		var a = Enter();
		const string main = "UIRoot/UITitle/MainRoot/";
		// The role was created with props 1, 1000 and 0, which the title shows as level, gold and
		// diamonds.
		Assert.Equal(new[] { a.nickName, "Lv.1", "1000", "0" }, new[] { "Name", "Level", "Gold", "Diamonds" }.Select(n => Label(main + n)));
		Assert.True(Shown("UIRoot/Model/Preview/Preview_Man_1(Clone)"));
		SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_UnityAD, new C2SSeeUnityAd());
		// The ad reward raises the 1000 gold to 1100, and the label follows once the reply
		// arrives.
		Until(() => Label(main + "Gold") == "1100");

		// back from the store, the lobby's close still has the one handler that sends the leave
		Host.Click(Host.Find(main + "Store"));
		Host.Click(Host.Find("UIRoot/UIStore/Back"));
		// A single entry proves that the store round trip did not register the leave handler a
		// second time.
		Assert.Single(UnityEngine.Object.FindObjectOfType<UITitle>().uiLobby.CloseLobbyCallback.GetInvocationList());
		Host.Click(Host.Find(main + "OnLine"));
		Until(() => Shown("UIRoot/UITitle/UILobby"));
		Assert.Equal("Estimated wait 00:02", Label("UIRoot/UITitle/UILobby/WaitTime"));
		// The wait counts down from 00:02 once a second and then stays at 00:00 instead of going
		// negative.
		foreach (string left in new[] { "00:01", "00:00", "00:00" })
		{
			Engine.Step(1.1f);
			Assert.Equal("Estimated wait " + left, Label("UIRoot/UITitle/UILobby/WaitTime"));
		}
		Host.Click(Host.Find("UIRoot/UITitle/UILobby/Back"));
		Until(() => !Shown("UIRoot/UITitle/UILobby"));

		// Pressed a second time, OnLine leads to the room, and the main root, model and lobby must
		// all be hidden.
		Host.Click(Host.Find(main + "OnLine"));
		Until(() => Shown("UIRoot/UITitle/UIRoomNew"));
		var p = PlayerData.Instance;
		Assert.True(int.Parse(p.roomName) > 0);
		Assert.Equal((0, 1, 10, 9), (p.roomID, p.roomPlayerCount, p.roomSumNum, p.robotNum));
		Assert.False(Shown("UIRoot/UITitle/MainRoot") || Shown("UIRoot/Model") || Shown("UIRoot/UITitle/UILobby"));
	}

	[Fact]
	public void StoreBuysThroughTheServerEquipsAndTheTitleShowsTheNewModel()
	{
		var a = Enter();
		Host.Click(Host.Find("UIRoot/UITitle/MainRoot/Store"));
		// Only the starting model is owned and equipped, so row 0 reads use and every other row
		// offers a buy.
		Assert.Equal(new[] { "use", "buy", "buy", "buy" }, Rows().Select(State));
		Assert.Equal(new[] { "Recruit", "800" }, new[] { Rows()[0].nameLabel.text, Rows()[1].goldNum.text });
		Host.Click(Rows()[1].gameObject);
		Assert.Equal("Commando", Label("UIRoot/UIStore/UIStoreDialog/Name"));
		Assert.True(Shown("UIRoot/UIStore/UIStoreDialog/FreeGold"));
		Host.Click(Host.Find("UIRoot/UIStore/UIStoreDialog/BuyInfo/Buy"));
		// Buying for 800 out of 1000 leaves 200, and the dialog switches to its equipped mark.
		Until(() => Shown("UIRoot/UIStore/UIStoreDialog/ChooseYes") && Label("UIRoot/UIStore/Gold") == "200");
		Assert.Equal(new[] { "idle", "use", "buy", "buy" }, Rows().Select(State));
		// The server's own role changes too: the model is now role_man_2, and props index 1, which
		// holds gold, is 200.
		Assert.Equal(("role_man_2", 200), (a.role.modelID, a.role.props[1]));
		Host.Click(Host.Find("UIRoot/UIStore/Back"));
		Engine.Step(0f);
		Assert.True(Shown("UIRoot/Model/Preview/Preview_Man_2(Clone)") && !Shown("UIRoot/Model/Preview/Preview_Man_1(Clone)"));

		// equipped again from the dialog: the store's own handler of the reply leaves it to the dialog's
		Host.Click(Host.Find("UIRoot/UITitle/MainRoot/Store"));
		Host.Click(Rows()[0].gameObject);
		var errors = new System.Collections.Generic.List<string>();
		// Any error logged while the equip reply is handled is collected here and fails the test
		// below.
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		Application.logMessageReceived += log;
		Host.Click(Host.Find("UIRoot/UIStore/UIStoreDialog/ChooseNo"));
		Until(() => Shown("UIRoot/UIStore/UIStoreDialog/ChooseYes"));
		Application.logMessageReceived -= log;
		Assert.Empty(errors);
		Assert.Equal(new[] { "use", "idle", "buy", "buy" }, Rows().Select(State));
		// An itemType of 1 marks the equipped item and 0 an owned one, so equipping role_man_1
		// again flips both entries.
		Assert.Equal(("role_man_1", 0, 1), (a.role.modelID, PlayerData.Instance.itemDict["role_man_2"].itemType, PlayerData.Instance.itemDict["role_man_1"].itemType));
	}

	[Fact]
	public void StoreChecksTheGoldBeforeSendingTimesTheAdFromTheStoredTimeAndRedrawsOnlyTheOldAndNewRows()
	{
		// A bare listener takes the place of the server, so every byte the client sends can be
		// read and checked here.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Open(((IPEndPoint)listener.LocalEndpoint).Port, () =>
		{
			// With only 100 gold the 800 price of row 1 cannot be paid, so the buy must be refused
			// on the client.
			PlayerData.Instance.role_mine = new ProtoCode.RoleInfo { modelID = "role_man_1", props = { 1, 100, 0 } };
			PlayerData.Instance.itemDict.Clear();
			PlayerData.Instance.itemDict["role_man_1"] = new ItemInfo { itemID = "role_man_1", itemType = 1 };
			PlayerData.Instance.itemDict["role_man_2"] = new ItemInfo { itemID = "role_man_2" };
		});
		var peer = listener.AcceptTcpClient().GetStream();
		// The timeout makes a missing message fail the test after three seconds instead of hanging
		// it.
		peer.ReadTimeout = 3000;
		// The stored ad time is set 120 seconds in the past, and the dialog works out the
		// remaining wait from it.
		PlayerPrefs.SetInt("showAdTimeStamp", int.Parse(Utils.GetTimeStamp()) - 120);
		Host.Click(Host.Find("UIRoot/UITitle/MainRoot/Store"));
		Host.Click(Rows()[2].gameObject);
		// 900 s of cooldown, 120 of them gone
		Assert.Contains(Label("UIRoot/UIStore/UIStoreDialog/FreeGoldLabel"), new[] { "13:00", "12:59" });
		Assert.False(Shown("UIRoot/UIStore/UIStoreDialog/FreeGold"));
		Host.Click(Host.Find("UIRoot/UIStore/UIStoreDialog/BuyInfo/Buy"));
		Assert.Equal("Not enough gold", Label("GameLauncher/UIMessageBox/Prompt/Label"));
		Host.Click(Host.Find("UIRoot/UIStore/UIStoreDialog/Close"));

		// row 2 becomes owned behind the store's back: only the rows of the old and new model are drawn again
		PlayerData.Instance.itemDict["role_woman_1"] = new ItemInfo { itemID = "role_woman_1" };
		Host.Click(Rows()[1].btnChooseNo);
		// Each message starts with an 8-byte header holding the command as a big-endian int and
		// then the body length as another; the body is read with that length.
		byte[] head = new byte[8];
		peer.ReadExactly(head);
		byte[] body = new byte[BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
		peer.ReadExactly(body);
		// the first message sent is the equip: the buy sent nothing
		Assert.Equal(ProtocolCommand.protobuf_UseItem, BinaryPrimitives.ReadInt32BigEndian(head));
		Assert.Equal("role_man_2", SocketManager.ProtoBuf_Deserialize<C2SUseItem>(body).itemID);
		// Echoing the same header and body back serves as the server's reply, which equips
		// role_man_2 on the client.
		peer.Write(head.Concat(body).ToArray());
		Until(() => PlayerData.Instance.role_mine.modelID == "role_man_2");
		// Row 2 was made owned without redrawing, yet it still shows buy, while the old and new
		// model rows swap to idle and use.
		Assert.Equal(new[] { "idle", "use", "buy", "buy" }, Rows().Select(State));
	}

	[Fact]
	public void RankShowsTheBoardWithMedalsThePlayersRowAndTheResetThenClaimsTheAward()
	{
		// Three extra roles with no gold make sure the board holds several rows around the player.
		for (int i = 0; i < 3; i++) Accounts.CreateRole("u" + Guid.NewGuid(), "R" + Guid.NewGuid().ToString("N").Substring(0, 10), "role_man_1", 0);
		var a = Enter();
		// The player's rank is its position in the server's role order plus one, and the expected
		// award is read from the data tables for that rank.
		int rank = Accounts.Roles().IndexOf(a) + 1, award = Singleton<DataManager>.Instance.rankAwardList.GetAwardNum(1, rank);
		Host.Click(Host.Find("UIRoot/UITitle/MainRoot/Rank"));
		// Waiting until one cell exists per role means the whole board has arrived.
		Until(() => UnityEngine.Object.FindObjectsOfType<RankCell>().Length == Accounts.Roles().Count);
		var cells = UnityEngine.Object.FindObjectsOfType<RankCell>();
		// The top rows show medal objects and an empty rank text instead of a number.
		Assert.True(cells[0].no1.activeSelf && cells[0].BGno1.activeSelf && cells[0]._rank.text == "" && cells[2].no3.activeSelf);
		var mine = cells[rank - 1];
		Assert.Equal((a.nickName, rank.ToString(), award.ToString(), true, false), (mine._name.text, mine._rank.text, mine._gold.text, mine.BGnoOther.activeSelf, mine.no1.activeSelf));
		var info = Host.Find("Canvas/UIRank/PlayerRankInfo").GetComponent<PlayerRankInfo>();
		Assert.Equal((rank.ToString(), a.nickName, award.ToString()), (info.PlayerRankText.text, info.PlayerNameText.text, info.PlayerAwardText.text));
		Assert.Equal("No." + rank, Host.Find("Canvas/UIRank/RankAwardImage/Award/Rank").GetComponent<Text>().text);
		var countDown = Host.Find("Canvas/UIRank/RankCountDown").GetComponent<RankCountDown>();
		// The reset countdown starts with 00, so fewer than ten days remain.
		Assert.StartsWith("00", Digits(countDown));

		Host.Click(Host.Find("Canvas/UIRank/RankAwardButton/Award"));
		// Claiming shows the Already state, and the client's gold becomes the starting 1000 plus
		// the award.
		Until(() => Shown("Canvas/UIRank/RankAwardButton/Already") && PlayerData.Instance.gold == 1000 + award);
		Host.Click(Host.Find("Canvas/UIRank/WeekWin"));
		// The week tab asks for the board again, and the award text follows the other table column
		// for the same rank.
		Until(() => info.PlayerAwardText.text == Singleton<DataManager>.Instance.rankAwardList.GetAwardNum(3, rank).ToString());
		Assert.True(Shown("Canvas/UIRank/LastWeekText") && !Shown("Canvas/UIRank/YesterdayText") && Shown("Canvas/UIRank/RankAwardButton/Award"));
		Host.Click(Host.Find("Canvas/UIRank/Back"));
		Assert.True(Shown("UIRoot/UITitle") && !Shown("Canvas/UIRank"));
	}

	[Fact]
	public void RankAwardButtonStatesAndTheCountDownDigitsDownToZero()
	{
		var b = new GameObject("B").AddComponent<RankAwardButton>();
		b.AwardButton = new GameObject("Award");
		b.CantAwardButton = new GameObject("Cant");
		b.ArlreadyAward = new GameObject("Already");
		Func<int, int, string> set = (rank, state) =>
		{
			b.SetRankAwardButton(rank, state);
			// The names of the active objects are joined, so each result shows exactly which of
			// the three states is visible.
			return string.Concat(new[] { b.CantAwardButton, b.AwardButton, b.ArlreadyAward }.Select(g => g.activeSelf ? g.name : ""));
		};
		Assert.Equal(new[] { "Cant", "Award", "Already", "Already", "Cant", "Cant" }, new[] { set(0, 1), set(4, 1), set(4, 0), set(-2, 1), set(0, 0), set(3, 2) });

		new GameObject("Timer").AddComponent<TimerManager>();
		var c = new GameObject("CountDown").AddComponent<RankCountDown>();
		var t = Enumerable.Range(0, 8).Select(i => new GameObject("D" + i).AddComponent<Text>()).ToArray();
		(c.day00, c.day01, c.hour00, c.hour01, c.min00, c.min01, c.sec00, c.sec01) = (t[0], t[1], t[2], t[3], t[4], t[5], t[6], t[7]);
		// 93784 seconds is 1 day (86400), 2 hours (7200), 3 minutes (180) and 4 seconds, which the
		// two-digit pairs show as 01020304.
		c.setCountDownText(93784);
		Assert.Equal("01020304", Digits(c));
		Engine.Step(1.1f);
		Assert.Equal("01020303", Digits(c));
		// at zero it stops, without a throw
		c.setCountDownText(1);
		int thrown = 0;
		Application.LogCallback hook = (text, stack, type) => thrown += type == LogType.Exception ? 1 : 0;
		Application.logMessageReceived += hook;
		Engine.Step(1.1f);
		Engine.Step(1.1f);
		Application.logMessageReceived -= hook;
		Assert.Equal(("00000000", 0), (Digits(c), thrown));
	}

	[Fact]
	public void TimerTicksOnUnscaledSecondsAMinuteOnlyPastSixtyAndIdleTenAfterATouch()
	{
		var timer = new GameObject("Timer").AddComponent<TimerManager>();
		int seconds = 0, minutes = 0, idle = 0;
		timer.OnTimerBySecond += () => seconds++;
		timer.OnTimerByMinute += () => minutes++;
		timer.OnIdle10Seconds += () => idle++;
		// The time scale is zero, yet the ticks below still come, so the timer counts unscaled
		// time.
		Time.timeScale = 0f;
		Engine.Step(0.5f);
		for (int i = 0; i < 60; i++) Engine.Step(1f);
		// After 60.5 seconds there are 60 second ticks and six idle ticks, one every ten seconds,
		// but no minute yet.
		Assert.Equal((60, 0, 6), (seconds, minutes, idle));
		Engine.Step(1f);
		// The minute event fires only on the 61st second tick, once the count has passed sixty.
		Assert.Equal((61, 1, 6), (seconds, minutes, idle));
		// a touch starts the ten seconds again
		Input.SetTouch(new Touch());
		Engine.Step(1f);
		Input.ClearTouches();
		for (int i = 0; i < 9; i++) Engine.Step(1f);
		// The touch reset the idle count, so nine more seconds bring no idle tick and the tenth
		// brings one.
		Assert.Equal(6, idle);
		Engine.Step(1f);
		Assert.Equal(7, idle);
	}
}
