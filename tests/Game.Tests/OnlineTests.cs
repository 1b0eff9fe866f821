/*
 * Tests the online Map over Photon, where players, their robots and the dropped items are shared
 * between clients. Map sets up the managers, marks the Room state, joins room 7 as master with
 * remote players added from "name,slot" nicknames, and loads the Map with the robot mode off. The
 * tests then call SerializeView, DeserializeView and RPCs directly, with Info building message
 * info from the local player. Later tests hand the master role and the players' robots between
 * clients and rebuild the local player after a dropped connection. Dispose leaves the room after
 * each test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OnlineTests : IDisposable
{
	public OnlineTests() { Engine.Reset(); }

	public void Dispose() { PhotonNetwork.LeaveRoom(); }

	static PhotonMessageInfo Info(PhotonView v) { return new PhotonMessageInfo(PhotonNetwork.player, 0, v); }

	// the Photon room joined as its master, the remote players named "name,slot" in it, then the online Map
	static PhotonPlayer[] Map(params string[] others)
	{
		TestScenes.Managers(others.Length + 1, 5, 3);
		// The state and room name are set before Connect so that it joins room 7.
		PhotonManager.instance.curPhotonState = EnumPhotonState.Room;
		PhotonManager.instance.default_room = "7";
		PhotonNetwork.player.NickName = "Me,0";
		PhotonManager.instance.Connect();
		var players = others.Select(PhotonNetwork.AddRemotePlayer).ToArray();
		PlayerData.Instance.isAIModel = false;
		SceneManager.LoadScene("Map");
		Engine.Step(Host.Frame);
		// The Map load must not switch the match back to robots.
		Assert.False(PlayerData.Instance.isAIModel);
		return players;
	}

	[Fact]
	public void AStreamWrittenByOnePlayerActorSetsAnotherAndTheRobotsItCarries()
	{
		var bob = Map("Bob,1")[0];
		var gm = GameMain.Instance;
		var me = gm.localPlayerActor;
		Assert.True(me.photonView.isMine);
		Assert.Same(PhotonNetwork.player, me.photonView.owner);
		// The local actor's role id is its view id, and after the Map loads the nickname keeps
		// only the name part.
		Assert.Equal(me.photonView.viewID, me.roleData.id);
		Assert.Equal("Me", PhotonNetwork.player.NickName);
		string skin = DataManager.Instance.itemDataList.GetData("role_man_1").var2;
		// Instantiating for Bob makes a view that is not this client's; its name is read from
		// Bob's nickname, and it is kept by view id.
		var other = PhotonNetwork.Instantiate(bob, skin, new Vector3(100, 15, 100), Quaternion.identity).GetComponent<PlayerActor>();
		Assert.False(other.photonView.isMine);
		Assert.Equal("Bob", other.roleData.nickName);
		Assert.Same(other, gm.serverPlayerActorDict[other.photonView.viewID]);
		Assert.False(other.roleInfo.gameObject.activeSelf);
		// This player runs robots 0, 1 and 2.
		Assert.Equal(new[] { 0, 1, 2 }, me.aiIdList);

		me.transform.position = new Vector3(210, 15, 190);
		me.actor.transform.rotation = Quaternion.Euler(0, 90, 0);
		me.actor.SetAction(EnumRoleAction.RUN);
		me.roleData.propDict[RolePropKey.Hp] = 70;
		var robot = gm.aiActorDict[1];
		robot.transform.position = new Vector3(230, 15, 230);
		robot.actor.transform.rotation = Quaternion.Euler(0, 45, 0);
		robot.actor.SetAction(EnumRoleAction.ATK_PISTOL);
		robot.roleData.propDict[RolePropKey.Hp] = 40;
		// Id 99 has no actor in aiActorDict, and the round trip below still succeeds with it
		// listed.
		me.aiIdList.Add(99);
		var w = new PhotonStream(true, null);
		me.photonView.SerializeView(w, Info(me.photonView));
		// Writing the stream also records the written position as curPos.
		Assert.Equal(me.transform.position, me.curPos);
		// The robot's hp and action are changed after writing, so the asserts pass only if reading
		// the stream puts back 40 and ATK_PISTOL.
		robot.roleData.propDict[RolePropKey.Hp] = 100;
		robot.actor.SetAction(EnumRoleAction.IDLE);
		other.photonView.DeserializeView(new PhotonStream(false, w.ToArray()), Info(other.photonView));

		Assert.Equal(EnumRoleAction.RUN, other.actor.curAction);
		Assert.Equal(70, (int)other.roleData.propDict[RolePropKey.Hp]);
		// Hp 70 fills the bar to 0.7, and the robot's 40 to 0.4.
		Assert.Equal(0.7f, other.roleInfo.hpSpr.fillAmount, 3);
		Assert.Equal(me.transform.position, other.curPos);
		Assert.Equal(me.actor.transform.rotation, other.curRotation);
		Assert.Equal(40, (int)robot.roleData.propDict[RolePropKey.Hp]);
		Assert.Equal(0.4f, robot.roleInfo.hpSpr.fillAmount, 3);
		Assert.Equal(EnumRoleAction.ATK_PISTOL, robot.actor.curAction);
		Assert.Equal(robot.transform.position, robot.curPos);
		Assert.Equal(robot.actor.transform.rotation, robot.curRotation);

		// the other's actor walks and turns toward what it read; a zero position hides it
		float far = Vector3.Distance(other.transform.position, other.curPos);
		Host.Frames(3);
		// In three frames the other actor gets at least one unit closer to the position it read.
		Assert.InRange(Vector3.Distance(other.transform.position, other.curPos), 0, far - 1);
		me.transform.position = Vector3.zero;
		w = new PhotonStream(true, null);
		me.photonView.SerializeView(w, Info(me.photonView));
		other.photonView.DeserializeView(new PhotonStream(false, w.ToArray()), Info(other.photonView));
		Assert.False(other.gameObject.activeSelf);
	}

	[Fact]
	public void RpcsRunHereOnceForAllTheMasterWhileMasterAndThisPlayerAndNeverForOthers()
	{
		var bob = Map("Bob,1")[0];
		var gm = GameMain.Instance;
		var me = gm.localPlayerActor;
		int id = me.roleData.id;
		var view = me.photonView;

		// hp through All, the hit flag left at its default, then set
		view.RPC("RefreshHpRPC", PhotonTargets.All, id, 1000, 15, "a");
		Assert.Equal(85, (int)me.roleData.propDict[RolePropKey.Hp]);
		Assert.Empty(me.roleData.hitLogList);
		// Calls sent to Others or to Bob never run here, so hp stays 85.
		view.RPC("RefreshHpRPC", PhotonTargets.Others, id, 1000, 15, "b", true);
		view.RPC("RefreshHpRPC", bob, id, 1000, 15, "c", true);
		Assert.Equal(85, (int)me.roleData.propDict[RolePropKey.Hp]);
		// Sent to this player, it runs and hp falls to 70. With the flag true, "d" is added to the
		// hit log.
		view.RPC("RefreshHpRPC", PhotonNetwork.player, id, 1000, 15, "d", true);
		Assert.Equal(70, (int)me.roleData.propDict[RolePropKey.Hp]);
		Assert.Equal(new[] { "d" }, me.roleData.hitLogList);
		Assert.Equal(0.7f, me.roleInfo.hpSpr.fillAmount, 3);

		// durability through All
		gm.RefreshDurability(id, "armor_1", 30);
		Assert.Equal(30, (int)me.roleData.Durability);
		// The armor's icon goes in slot 6 of the weapon icons.
		Assert.Equal("armor_1", me.roleData.weaponIconStateDict[6]);

		// a drop asks the master, which puts it here once and tells the others; taking it removes it once
		int goods = gm.goodsRoot.transform.childCount, cells = gm.mapCellDict.Count;
		gm.DropReplaceWeapon(new Vector3(150, 15, 150), "handgun", 3);
		Assert.Equal(goods + 1, gm.goodsRoot.transform.childCount);
		var cell = gm.mapCellDict.Values.OrderBy(c => c.id).Last();
		// The dropped item is raised from y 15 to 15.23, and its cell id is one past the previous
		// count.
		Assert.Equal(("handgun", 3, new Vector3(150, 15.23f, 150)), (cell.itemData.id, cell.num, cell.transform.position));
		Assert.Equal(cells + 1, cell.id);
		gm.RemoveItemToMap(cell.id);
		// The cell leaves the dictionary at once, but its object leaves goodsRoot only after a
		// frame, as Unity's Destroy takes effect at the end of a frame.
		Assert.False(gm.mapCellDict.ContainsKey(cell.id));
		Host.Frames(1);
		Assert.Equal(goods, gm.goodsRoot.transform.childCount);

		// the ping of the room, and once Bob is master the drop goes to him and the scene's view is his
		Host.Frames(31);
		// After 31 frames the room's ping reads 0ms with the green icon.
		Assert.Equal(("0ms", "icon_ping_green"), (gm.pingLabel.text, gm.pingIcon.spriteName));
		Assert.True(PhotonNetwork.SetMasterClient(bob));
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.False(gm.photonView.isMine);
		gm.DropReplaceWeapon(new Vector3(150, 15, 150), "handgun", 3);
		// With Bob as master the drop is not placed here.
		Assert.Equal(goods, gm.goodsRoot.transform.childCount);
	}

	[Fact]
	public void RobotsOfADeadPlayerAndOfADroppedMasterPassToTheLocalPlayer()
	{
		var others = Map("Bob,1", "Carl,2");
		var gm = GameMain.Instance;
		var me = gm.localPlayerActor;
		var view = gm.photonView;
		PhotonNetwork.SetMasterClient(others[0]);
		// the robots the others made: 2 and 3 of Bob (view 2001), 4 of Carl (view 3001)
		foreach (var (id, master) in new[] { (2, 2001), (3, 2001), (4, 3001) })
			view.RPC("GenerateCrossAIActorDataRPC", PhotonNetwork.player, id, master, new Vector3(180 + id, 15, 180), "R" + id);
		// Five robots: this player's 0 and 1, plus 2, 3 and 4 from the others, which this client
		// does not run.
		Assert.Equal(5, gm.aiActorDict.Count);
		Assert.Equal(new[] { 2, 3, 4 }, me.otherAiIdList);
		Assert.False(gm.aiActorDict[2].isLocAI);
		Assert.Equal(("R4", 3001, new Vector3(184, 15, 180)), (gm.aiActorDict[4].name, gm.aiActorDict[4].roleData.masterID, gm.aiActorDict[4].transform.position));

		// Carl dies and his actor hands his robot to Me, then leaves: two players remain, so nothing else moves
		string skin = DataManager.Instance.itemDataList.GetData("role_man_1").var2;
		var carl = PhotonNetwork.Instantiate(others[1], skin, new Vector3(100, 15, 100), Quaternion.identity).GetComponent<PlayerActor>();
		// The call hands the robots of master 3001 to this player.
		carl.photonView.RPC("GetAllotAIActorRPC", PhotonNetwork.player, 3001);
		PhotonNetwork.RemoveRemotePlayer(others[1]);
		Assert.Empty(carl.aiIdList);
		// Robot 4 joins this player's list, leaves the other list, and takes this player's id as
		// its master.
		Assert.Equal(new[] { 0, 1, 4 }, me.aiIdList);
		Assert.Equal(new[] { 2, 3 }, me.otherAiIdList);
		Assert.True(gm.aiActorDict[4].isLocAI);
		Assert.Equal(me.roleData.id, gm.aiActorDict[4].roleData.masterID);

		// the master Bob drops: Me is alone and master, and takes his robots
		PhotonNetwork.RemoveRemotePlayer(others[0]);
		Assert.True(PhotonNetwork.isMasterClient);
		// Bob's robots 2 and 3 are appended after the existing ones, in order.
		Assert.Equal(new[] { 0, 1, 4, 2, 3 }, me.aiIdList);
		Assert.Empty(me.otherAiIdList);
		Assert.True(gm.aiActorDict[2].isLocAI && gm.aiActorDict[3].isLocAI);
		// Six alive is this player and the five robots. Bob and Carl are gone, and no result
		// shows.
		Assert.Equal("6" + Localization.Get("IDS_DES_ALIVE"), gm.aliveNumLabel.text);
		Assert.False(gm.gameResult.gameObject.activeSelf);
	}

	[Fact]
	public void TheMasterStartsTheRoomWhenEveryPlayerHasReportedLoaded()
	{
		TestScenes.Managers(2, 5, 3);
		SceneManager.LoadScene("Title_NGUI");
		Engine.Step(0f);
		var room = UnityEngine.Object.FindObjectOfType<UITitle>().uiRoom;
		UnityEngine.Object.FindObjectOfType<UITitle>().SetCurrentRoom(true);
		// SetCurrentRoom(true) marks this client as the room master.
		Assert.Equal("True", room.roomMaster.text);
		PhotonNetwork.AddRemotePlayer("Bob,1");
		Host.Frames(31);
		Assert.Equal("Bob", room.itemsSlots[1].GetComponentInChildren<UIRoomItem>().nickName.text);
		// The loop waits for this client's own load to finish, failing after 200 frames.
		for (int i = 0; room.loadingLabel.text != Localization.Get("IDS_DES_LOADED"); i++)
		{
			Assert.True(i < 200);
			Engine.Step(Host.Frame);
		}
		Assert.Equal(1, room.loadingFinishNum);
		Host.Frames(200);
		// 200 frames later the title is still active, since Bob has not reported.
		Assert.Equal("Title_NGUI", SceneManager.GetActiveScene().name);

		// Bob's report reaches the master
		room.photonView.RPC("LoadingFinishPRC", PhotonNetwork.player);
		Host.Frames(2);
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
		Assert.False(PlayerData.Instance.isAIModel);
		Assert.True(GameMain.Instance.localPlayerActor.photonView.isMine);
	}

	[Fact]
	public void ADropInTheMatchShowsTheLabelRejoinsAndMakesThePlayerAgainWhereItWas()
	{
		Map("Bob,1");
		var gm = GameMain.Instance;
		var me = gm.localPlayerActor;
		var data = me.roleData;
		int oldId = data.id;
		me.transform.position = new Vector3(205, 15, 195);
		me.actor.transform.rotation = Quaternion.Euler(0, 30, 0);
		data.propDict[RolePropKey.Hp] = 60;
		Host.Frames(4);
		// After four frames curPos has caught up with the new position.
		Assert.Equal(me.transform.position, me.curPos);

		PhotonNetwork.DropConnection();
		var now = gm.localPlayerActor;
		Assert.NotSame(me, now);
		// The rebuilt actor keeps the same role data but a new id, which equals its new view id.
		Assert.Same(data, now.roleData);
		Assert.NotEqual(oldId, data.id);
		Assert.Equal(now.photonView.viewID, data.id);
		// Position, rotation and hp are all restored, and the client is again master of room 7.
		Assert.Equal(new Vector3(205, 15, 195), now.transform.position);
		Assert.Equal(Quaternion.Euler(0, 30, 0), now.actor.transform.rotation);
		Assert.Equal(0.6f, now.roleInfo.hpSpr.fillAmount, 3);
		Assert.Equal(("7", true), (PhotonNetwork.room.Name, PhotonNetwork.isMasterClient));
		Assert.True(gm.netReconnected.activeSelf);
		Assert.Equal(Localization.Get("IDS_DES_RECONNECTED"), gm.netReconnectedLabel.text);
		Host.Frames(1);
		// Unity's == reports a destroyed object as null: the old actor is gone one frame after the
		// drop.
		Assert.True(me == null);
		Host.Frames(30);
		// The reconnected label is hidden within 30 more frames.
		Assert.False(gm.netReconnected.activeSelf);
	}
}
