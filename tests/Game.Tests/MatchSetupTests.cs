/*
 * Drives the client from the title scene, through one battle begin message from the server, into
 * the Map scene, and checks the match it builds. BattleBegin puts a loopback listener where the
 * server would be and points SocketManager at it. It sends one framed S2CBattleBegin and steps
 * frames until the room panel shows. LoadMap then steps frames until the Map is active. The
 * constructor resets the engine before each test, and Dispose closes the socket and leaves the
 * Photon room, so nothing carries over between tests. The other tests call private members through
 * TestScenes.Call with fixed draws to check the refresh tables and the ring layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ProtoCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchSetupTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for every test, so the reset runs before each test.
	/// </summary>
	public MatchSetupTests() { Engine.Reset(); }

	public void Dispose()
	{
		SocketManager.Instance.Close();
		PhotonNetwork.LeaveRoom();
	}

	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	// the title, then the server's battle begin for a room of ten, sent down the socket from a peer in its place
	static UIRoomNew BattleBegin(int pos, int players)
	{
		TestScenes.Managers(1, 9, 0);
		SceneManager.LoadScene("Title_NGUI");
		Engine.Step(0f);
		// Port 0 lets the system pick a free port, which is read back from LocalEndpoint for the
		// client.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		SocketManager.Instance.CurrIP = "127.0.0.1";
		SocketManager.Instance.CurrPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		// Connect comes before AcceptTcpClient, which blocks until the client has connected; the
		// other order would hang.
		SocketManager.Instance.Connect();
		using var peer = listener.AcceptTcpClient();
		// Only the one peer is needed. Stopping the listener leaves the accepted connection open.
		listener.Stop();
		var body = new MemoryStream();
		// roomID 7 later shows as the room name, and seed 42 lets the test rebuild the same slot
		// shuffle.
		ProtoBuf.Serializer.Serialize(body, new S2CBattleBegin { roomID = 7, pos = pos, roomPersonCount = players, robotCountNum = 10, randomSeed = 42 });
		// The frame is a 4-byte big-endian command, a 4-byte big-endian body length, then the
		// protobuf body.
		peer.GetStream().Write(BitConverterBigEndian.GetBytes(ProtocolCommand.protobuf_BattleBegin).Concat(BitConverterBigEndian.GetBytes((int)body.Length)).Concat(body.ToArray()).ToArray());
		var room = UnityEngine.Object.FindObjectOfType<UITitle>().uiRoom;
		// The message is read on the socket thread and handled only as frames step. The loop polls
		// up to 500 times with 2 ms sleeps and zero-time steps.
		for (int i = 0; !room.gameObject.activeSelf; i++)
		{
			Assert.True(i < 500, "no battle begin");
			System.Threading.Thread.Sleep(2);
			Engine.Step(0f);
		}
		return room;
	}

	// frames until the Map is up, the loading bar rising at most one percent a frame; the frame count
	static int LoadMap(UIRoomNew room)
	{
		int frames = 0;
		// The bar may rise between 0 and just over 0.01 per frame, where 0.0101 allows float
		// error. Filling from 0 to 1 therefore takes at least 100 frames, which is why callers
		// expect 100 to 110.
		for (float last = room.loadingObj.activeSelf ? room.loadingBar.fillAmount : 0; Scene != "Map"; frames++)
		{
			Engine.Step(Host.Frame);
			Assert.InRange(room.loadingBar.fillAmount - last, 0f, 0.0101f);
			last = room.loadingBar.fillAmount;
			Assert.True(frames < 200, "the Map did not load");
		}
		Assert.Equal(1f, room.loadingBar.fillAmount);
		// One more frame after the switch lets the Map's objects start before callers read
		// GameMain.
		Engine.Step(Host.Frame);
		return frames;
	}

	[Fact]
	public void BattleBeginForOnePlayerLoadsTheAIMatchWithPlayerRobotsItemsAndTheFirstRing()
	{
		var room = BattleBegin(3, 1);
		var p = PlayerData.Instance;
		Assert.True(p.isAIModel);
		// Ten places minus the player leaves nine robots. The ten names are all different, and the
		// player's name sits at index pos 3.
		Assert.Equal(9, p.robotNum);
		Assert.Equal(10, p.aiNameList.Distinct().Count());
		Assert.Equal("Me", p.aiNameList[3]);
		// the same room drawing the names of a second bot match puts the player in its place again
		TestScenes.Call(room, "InitAIPlayerInRoom");
		Assert.Equal(("Me", 10), (p.aiNameList[3], p.aiNameList.Distinct().Count()));
		Assert.False(room.photonUI.activeSelf);
		Assert.True(room.loadingBG.activeSelf);
		Assert.InRange(LoadMap(room), 100, 110);

		var gm = GameMain.Instance;
		// The test expects positions to follow a shuffle of posSlots by a Random seeded with the
		// battle begin's 42.
		var slots = Utils.ShuffleList(new System.Random(42), gm.posSlots);
		var me = gm.localPlayerActor;
		Assert.Equal("Me", me.name);
		// The player stands on the slot at index pos, here 3.
		Assert.Equal(slots[3].transform.position, me.transform.position);
		Assert.Equal(me.transform.position + Camera.main.GetComponent<CameraFollow>().offset, Camera.main.transform.position);
		Assert.Equal(new[] { "fist", "roll" }, me.roleData.uiButtonDict.Keys);
		Assert.Equal("fist", me.roleData.weaponIconStateDict[0]);
		Assert.Equal("roll", me.roleData.weaponIconStateDict[4]);
		Assert.Equal(9, gm.aiActorDict.Count);
		foreach (var ai in gm.aiActorDict)
		{
			Assert.NotEqual(3, ai.Key);
			// Each robot's name comes from aiNameList at the same key as its entry in aiActorDict.
			Assert.Equal(p.aiNameList[ai.Key], ai.Value.name);
			Assert.Equal(slots[1 + ai.Key].transform.position, ai.Value.transform.position);
		}
		// Ten alive is the player plus the nine robots.
		Assert.Equal("10" + Localization.Get("IDS_DES_ALIVE"), gm.aliveNumLabel.text);
		Assert.Equal("0" + Localization.Get("IDS_DES_KILLED"), gm.killNumLabel.text);
		Assert.Equal("7", gm.roomNameLabel.text);

		// every item from a group of its slot's refresh id; id 3 has no empty group, so its slots are never bare
		var data = DataManager.Instance;
		// Cell ids run from 0 to count minus 1 with no gaps.
		Assert.Equal(Enumerable.Range(0, gm.mapCellDict.Count), gm.mapCellDict.Keys.OrderBy(k => k));
		foreach (var slot in gm.itemSlots)
		{
			// Cells are matched to item slots by position. A slot with no cell is one whose drawn
			// group was empty.
			var cell = gm.mapCellDict.Values.FirstOrDefault(c => c.transform.position == slot.transform.position);
			Assert.True(cell != null || (int)slot.refreshID != 3);
			if (cell != null)
				Assert.Contains(data.itemRefreshIdList.itemRefreshIdDict[slot.refreshID].group, g => g != "empty" && data.itemRefreshGroupList.itemRefreshGroupDict[g].item.Contains(cell.itemData.id));
		}

		var ring = PoisonRingManager.Instance;
		// The first big ring is centred at (200,15,200) with scale 300, and the small marker
		// stands at the first small centre with scale 180.
		Assert.Equal(new Vector3(200, 15, 200), ring.bPosSpr.transform.position);
		Assert.Equal(300f, ring.CurScale);
		Assert.Equal(ring.smallPosList[0], ring.sPosSpr.transform.position);
		Assert.Equal(180f, ring.sPosSpr.transform.localScale.x);
		// The small map takes world x and z, minus 200 each, as its x and y. For example, a centre
		// at (230,15,170) gives (30,-30,0).
		Assert.Equal(new Vector3(ring.smallPosList[0].x - 200, ring.smallPosList[0].z - 200, 0), gm.smallMap.smallRing.transform.localPosition);
		Assert.Equal(string.Format(Localization.Get("IDS_DES_RESTRICTING_1"), 59), ring.shrinkLael.text);

		Host.Frames(40);
		// After 40 frames the ping label reads 10ms, and the small map's player marker follows the
		// same mapping as the ring.
		Assert.Equal("10ms", gm.pingLabel.text);
		Assert.Equal(new Vector3(me.transform.position.x - 200, me.transform.position.z - 200, 0), gm.smallMap.player.transform.localPosition);
		Host.Click(gm.btnClose);
		Assert.Equal("Title_NGUI", Scene);
	}

	[Fact]
	public void ALargerRoomJoinsThePhotonRoomShowsItsItemAndStartsWhenTheMasterCountsEveryoneLoaded()
	{
		var room = BattleBegin(1, 2);
		// With two players the match is not against robots, so the Photon panel shows and the room
		// named 7 is joined.
		Assert.False(PlayerData.Instance.isAIModel);
		Assert.True(room.photonUI.activeSelf);
		Assert.Equal(EnumPhotonState.Room, PhotonManager.instance.curPhotonState);
		Assert.Equal("7", PhotonNetwork.room.Name);
		// The nickname is the name, a comma, then the position from the battle begin.
		Assert.Equal("Me,1", PhotonNetwork.player.NickName);
		Assert.Equal(Localization.Get("IDS_DES_ROOM_NUMBER") + "7", room.roomName.text);
		// 31 frames give the room list time to fill the slots.
		Host.Frames(31);
		var slot = room.itemsSlots[1];
		// The player's item sits in slot pos 1. Slot 0 still shows the loading sprite of the
		// player who has not loaded.
		Assert.Equal("Me", Assert.Single(slot.GetComponentsInChildren<UIRoomItem>()).nickName.text);
		Assert.False(slot.loadingSpr.gameObject.activeSelf);
		Assert.True(room.itemsSlots[0].loadingSpr.gameObject.activeSelf);
		Assert.True(room.loadingObj.activeSelf);
		Assert.InRange(LoadMap(room), 100, 110);
		Assert.Equal(Localization.Get("IDS_DES_LOADED"), room.loadingLabel.text);
		// Only this client has reported loading finished, so the count is 1.
		Assert.Equal(1, room.loadingFinishNum);
		Assert.Equal(EnumPhotonState.Game, PhotonManager.instance.curPhotonState);
	}

	// a Random whose draws are given, remembering the bounds asked for
	class Draws : System.Random
	{
		readonly Queue<int> values;
		public int max;
		public Draws(params int[] values) { this.values = new Queue<int>(values); }
		public override int Next(int minValue, int maxValue) { max = maxValue; return values.Dequeue(); }
	}

	[Fact]
	public void RefreshPicksFollowTheWeightsOfTheTables()
	{
		var gm = TestScenes.Map(9, 1);
		var one = (EnumRefreshID)1;
		var draws = new Draws(1, 40, 41, 70, 71, 100, 50, 51);
		// For refresh id 1, draws 1–40 give weapon_low, 41–70 supply and 71–100 empty. A maxValue
		// of 101 means draws reach at most 100.
		Assert.Equal(new[] { "weapon_low", "weapon_low", "supply", "supply", "empty", "empty" }, Enumerable.Range(0, 6).Select(i => TestScenes.Call(gm, "GenerateRefreshGruopID", draws, one)));
		Assert.Equal(101, draws.max);
		// For refresh id 3 the draws 50 and 51 fall on each side of the boundary between
		// weapon_high and armor.
		Assert.Equal("weapon_high", TestScenes.Call(gm, "GenerateRefreshGruopID", draws, (EnumRefreshID)3));
		Assert.Equal("armor", TestScenes.Call(gm, "GenerateRefreshGruopID", draws, (EnumRefreshID)3));

		// the item drawn from the group is put on the slot, with the stock its type gives
		var slot = gm.itemSlots[0];
		// The third argument is the cell id, so the results are read back from mapCellDict at 90,
		// 91 and 92.
		TestScenes.Call(gm, "GenerateRefrehItem", slot, new Draws(61), 90, "armor");
		TestScenes.Call(gm, "GenerateRefrehItem", slot, new Draws(50), 91, "weapon_low");
		TestScenes.Call(gm, "GenerateRefrehItem", slot, new Draws(51), 92, "weapon_low");
		// Draw 61 in armor gives armor_2 with stock 100, and draw 50 in weapon_low gives handgun
		// with 12.
		Assert.Equal(("armor_2", 100), (gm.mapCellDict[90].itemData.id, gm.mapCellDict[90].num));
		Assert.Equal(("handgun", 12), (gm.mapCellDict[91].itemData.id, gm.mapCellDict[91].num));
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), gm.mapCellDict[91].transform.localScale);
		Assert.Equal("shotgun", gm.mapCellDict[92].itemData.id);
		Assert.Equal(slot.transform.position, gm.mapCellDict[92].transform.position);
	}

	[Fact]
	public void EachRingShrinksOntoTheNextInsideItAndTheLastHidesTheSmallMarker()
	{
		var gm = TestScenes.Map(9, 5);
		var ring = PoisonRingManager.Instance;
		var big = ring.bigPosList;
		var small = ring.smallPosList;
		Assert.Equal(5, big.Count);
		for (int t = 1; t <= 330; t++)
		{
			// Each step is one second, so t counts seconds since the Map loaded.
			Engine.Step(1f);
			// ring 1 has stood 60 s and moved 40 s onto ring 2, which now stands with ring 3 shown inside it
			if (t == 101)
			{
				// Unity's Vector3 == allows tiny float differences, where Assert.Equal on vectors
				// would not.
				Assert.True(small[0] == ring.bPosSpr.transform.position);
				Assert.Equal(180f, ring.CurScale, 3);
				Assert.True(small[1] == ring.sPosSpr.transform.position);
				Assert.Equal(100f, ring.sPosSpr.transform.localScale.x);
			}
		}
		// By 330 s the fifth ring has closed onto its small centre at scale 5. The small marker is
		// hidden and the ring manager still reports running.
		Assert.False(ring.sPosSpr.activeSelf);
		Assert.True(small[4] == ring.bPosSpr.transform.position);
		Assert.Equal(5f, ring.CurScale, 3);
		Assert.True(ring.isRunning);

		// for any seed each small centre lies within the difference of the radii from its big one, the next big centre
		var rings = DataManager.Instance.poisonRingInfoList;
		for (int seed = 0; seed < 50; seed++)
		{
			// The lists are emptied so that each seed builds its rings from nothing.
			big.Clear();
			small.Clear();
			PlayerData.Instance.randomSeed = seed;
			TestScenes.Call(gm, "InitPoisonRingData");
			Assert.Equal(new Vector3(200, 15, 200), big[0]);
			for (int i = 0; i < big.Count; i++)
			{
				// The info for ring i has id i+1, so the next ring's radius is read at id i+2.
				Assert.True(Vector3.Distance(big[i], small[i]) <= rings.GetPoisonRingInfoById(i + 1).radius - rings.GetPoisonRingInfoById(i + 2).radius);
				if (i > 0) Assert.Equal(small[i - 1], big[i]);
			}
		}
	}
}
