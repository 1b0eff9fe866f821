using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CombatTests : IDisposable
{
	readonly List<string> errors = new List<string>();

	public CombatTests() { Engine.Reset(); Application.logMessageReceived += Log; }

	void Log(string text, string stack, LogType type) { if (type == LogType.Exception) errors.Add(text + stack); }

	// no script may have thrown in a frame
	public void Dispose()
	{
		Application.logMessageReceived -= Log;
		PhotonNetwork.LeaveRoom();
		Assert.Empty(errors);
	}

	// a bullet of the sender's skill on the target, and the frame it hits in
	static void Shoot(Role target, Role sender, int skillID)
	{
		var go = new GameObject("Shot");
		go.transform.position = target.transform.position;
		go.AddComponent<BoxCollider>().isTrigger = true;
		var bullet = go.AddComponent<Bullet>();
		(bullet.sender, bullet.skillID) = (sender.roleData, skillID);
		Engine.Step(Host.Frame);
	}

	static string[] Feed(GameMain gm) { return gm.killTipsRoot.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

	static int Hp(Role role) { return role.roleData.propDict[RolePropKey.Hp]; }

	[Fact]
	public void RobotsFightAndWalkIntoClosingRingsTillOneKillsThePlayer()
	{
		var gm = TestScenes.Map(9, 3);
		var ring = PoisonRingManager.Instance;
		var me = gm.localPlayerActor;
		me.transform.position = ring.smallPosList.Last();
		var births = gm.aiActorDict.Values.Select(a => a.transform.position).ToArray();
		var ammo = new Dictionary<AIActor, int>();
		var feed = new List<string>();
		var seen = new HashSet<UILabel>();
		int f = 0, shown = -30, dropped = 0;
		void Frame()
		{
			var cells = gm.mapCellDict.Keys.ToList();
			var before = gm.aiActorDict.Values.ToList();
			Engine.Step(Host.Frame);
			f++;
			// robots wait 5 s, then walk into each new safe ring
			if (f < 149) Assert.Equal(births, gm.aiActorDict.Values.Select(a => a.transform.position));
			if (f == 145 * 30)
				Assert.All(gm.aiActorDict.Values, a => Assert.InRange(Vector3.Distance(a.transform.position, ring.sPosSpr.transform.position), 0, ring.smallRingInfoData.radius + 1));
			// the dead leave a cell per shot they had left on the lattice round the body
			int dead = before.Where(a => a == null).Sum(a => ammo[a]);
			var drops = gm.mapCellDict.Keys.Except(cells).OrderBy(k => k).Select(k => gm.mapCellDict[k].transform.position).ToList();
			Assert.Equal(dead, drops.Count);
			if (dead > 0) Assert.Equal(Utils.NieLatticeData(drops[0]).Take(dead), drops);
			dropped += dead;
			foreach (var a in gm.aiActorDict.Values) ammo[a] = a.weaponDataDict.Values.Sum(w => Math.Max(w.num, 0));
			// the kill feed shows a line at most each second
			var lines = gm.killTipsRoot.GetComponentsInChildren<UILabel>().Where(seen.Add).ToList();
			if (lines.Count > 0)
			{
				Assert.True(lines.Count == 1 && f - shown >= 29);
				feed.Add(lines[0].text);
				shown = f;
			}
		}
		while (!gm.gameResult.gameObject.activeSelf)
		{
			Assert.True(f < 300 * 30, "no result");
			Frame();
		}
		Assert.True(ring.CurScale < 180 && me == null && dropped > 0);
		int alive = gm.aiActorDict.Count;
		string killer = gm.gameResult.killerLabel.text;
		Assert.Contains(killer, PlayerData.Instance.aiNameList);
		var r = gm.gameResult;
		Assert.Equal((Localization.Get("IDS_DES_GAME_OVER"), "#" + (alive + 1) + "/10", "0", alive + Localization.Get("IDS_DES_ALIVE")), (r.titleLabel.text, r.rankLabel.text, r.killLabel.text, gm.aliveNumLabel.text));
		for (int end = f + 300; f < end;) Frame();
		Assert.Equal(10 - gm.aiActorDict.Count, feed.Count);
		Assert.Contains(feed, l => l.StartsWith(killer + " killed Me with "));
		Host.Click(gm.gameResult.btnClose);
		Assert.Equal("Title_NGUI", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HitsArmorGrenadesKillsAndTheWinOnlineOrNot()
	{
		// from inside a Photon room of one, for the online checks
		if (PhotonNetwork.ConnectUsingSettings("1.0")) PhotonNetwork.JoinOrCreateRoom("7", null, null);
		var gm = TestScenes.Map(2, 3);
		var me = gm.localPlayerActor;
		var (a, b) = (gm.aiActorDict[1], gm.aiActorDict[2]);
		string aName = a.roleData.nickName, bName = b.roleData.nickName;
		DataManager.Instance.skillInfoList.GetData(3003).atk = 100;

		// armor of 40 at var2 0.3 takes 30 of 100 damage; the next hit runs past its 10: 100 - 10 * 0.3 goes through, the slot empties
		gm.DropSkillMasterClientLoc("armor_1", me.transform.position, 40);
		Host.Frames(5);
		Shoot(me, a, 3003);
		Assert.Equal((30, 10, "armor_1"), (Hp(me), (int)me.roleData.Durability, me.roleData.weaponIconStateDict[6]));
		Assert.EndsWith("_1)[-]\n耐久度:[ff0000]40[-]---> [00ff00]10[-]HP:[ff0000]100[-]--->[00ff00]30[-]", me.roleData.hitLogList.Single());
		me.roleData.propDict[RolePropKey.Hp] = 100;
		Shoot(me, a, 3003);
		Assert.Equal((3, 0, ""), (Hp(me), (int)me.roleData.Durability, me.roleData.weaponIconStateDict[6]));
		Assert.False(me.roleData.uiButtonDict.ContainsKey("armor_1"));

		// a robot's armor of 40 takes 30 of 100 damage as well; only the killing hit returns true
		a.roleData.weaponIconStateDict[6] = "armor_1";
		a.roleData.Durability = 40;
		Assert.False(a.HurtLogic(me.roleData, 3003));
		Assert.Equal((30, 10), (Hp(a), (int)a.roleData.Durability));
		Assert.EndsWith("40[-]---> [00ff00]10[-]HP:[ff0000]100[-]--->[00ff00]30[-]", me.roleData.atkLogList.Last());
		Vector3 body = a.transform.position;
		int cells = gm.mapCellDict.Count;
		Assert.True(a.HurtLogic(me.roleData, 3003));
		a.ClearData();
		Engine.Step(Host.Frame);
		// a cell per shot left, 7 handgun, 5 rifle, 4 shotgun, on the lattice round the body
		var drops = gm.mapCellDict.Keys.OrderBy(k => k).Skip(cells).Select(k => gm.mapCellDict[k]).ToList();
		Assert.Equal(Utils.NieLatticeData(new Vector3(body.x, 15.23f, body.z)).Take(16), drops.Select(c => c.transform.position));
		Assert.Equal(new[] { 7, 5, 4 }, drops.GroupBy(c => c.itemData.id).Select(g => g.Count()));
		Assert.Equal(("1" + Localization.Get("IDS_DES_KILLED"), "2" + Localization.Get("IDS_DES_ALIVE")), (gm.killNumLabel.text, gm.aliveNumLabel.text));

		// a grenade at half its range deals 80 - (80 - 20) / 2, and spares the far thrower
		me.roleData.scopePosition = b.transform.position + new Vector3(2, 0, 0);
		me.GrenadeHurtLogic(6000);
		Assert.Equal((50, 3), (Hp(b), Hp(me)));

		// a robot left: the match goes on, online too
		PlayerData.Instance.isAIModel = false;
		gm.CheckGameOver();
		Assert.False(gm.gameResult.gameObject.activeSelf);
		PlayerData.Instance.isAIModel = true;

		// the player kills the last robot and wins, first of three with two kills
		Shoot(b, me, 3003);
		Assert.Empty(gm.aiActorDict);
		var r = gm.gameResult;
		Assert.Equal((Localization.Get("IDS_DES_WINNER"), "#1/3", "2", false), (r.titleLabel.text, r.rankLabel.text, r.killLabel.text, r.killerLabel.gameObject.activeSelf));
		Assert.Empty(Feed(gm));
		Host.Frames(61);
		string line = Localization.Get("IDS_DES_KILL_REMINDER"), awm = Localization.Get("IDS_NAME_AWM");
		Assert.Equal(new[] { string.Format(line, "Me", aName, awm), string.Format(line, "Me", bName, awm) }, Feed(gm));
		Host.Frames(150);
		Assert.Empty(Feed(gm));

		// online the last one standing wins as well, and leaves the room
		r.gameObject.SetActive(false);
		PlayerData.Instance.isAIModel = false;
		gm.CheckGameOver();
		Assert.True(r.gameObject.activeSelf);
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void PoisonHurtsOutsideTheRingCarryingLeftoverTimeTillDeath()
	{
		var gm = TestScenes.Map(1, 3);
		var me = gm.localPlayerActor;
		var ring = PoisonRingManager.Instance;
		Vector3 centre = ring.bPosSpr.transform.position;
		me.transform.position = centre + new Vector3(310, 0, 0);
		// frames of 0.4 s: hurt at 1.2, 2.0 and 3.2 s (only twice if the time were zeroed)
		for (int i = 0; i < 9; i++) Engine.Step(0.4f);
		Assert.Equal(97, Hp(me));
		Assert.True(gm.poisonEffect.activeSelf);
		int gap = (int)(Vector3.Distance(me.transform.position, ring.sPosSpr.transform.position) - ring.smallRingInfoData.radius);
		Assert.Equal(string.Format(Localization.Get("IDS_DES_DISTANCE"), gap), ring.distanceLabel.text);

		me.transform.position = centre;
		Engine.Step(0.4f);
		Assert.False(gm.poisonEffect.activeSelf);

		// the poison's last point ends the match for the player
		me.roleData.propDict[RolePropKey.Hp] = 1;
		me.transform.position = centre + new Vector3(310, 0, 0);
		for (int i = 0; i < 4; i++) Engine.Step(0.4f);
		Assert.True(me == null);
		var r = gm.gameResult;
		Assert.Equal((Localization.Get("IDS_DES_GAME_OVER"), "#2/2", Localization.Get("IDS_NAME_POISON")), (r.titleLabel.text, r.rankLabel.text, r.killerLabel.text));
		Host.Frames(31);
		Assert.Equal(string.Format(Localization.Get("IDS_DES_DIE_WAY"), "Me"), Feed(gm).Single());
	}

	[Fact]
	public void RobotsPickBestWeaponNearestVisibleRoleAndStopWhenStalled()
	{
		var gm = TestScenes.Map(3, 3);
		var (a, b, c) = (gm.aiActorDict[1], gm.aiActorDict[2], gm.aiActorDict[3]);
		var ring = PoisonRingManager.Instance;
		float range;
		Assert.Equal(("rifle", 16f), (a.CurrentUseWeapon(out range), range));
		a.weaponDataDict["rifle"].Shoot();
		Assert.Equal(("handgun", 12f), (a.CurrentUseWeapon(out range), range));
		foreach (var w in a.weaponDataDict.Values) w.Shoot();
		Assert.Equal(("", 0f), (a.CurrentUseWeapon(out range), range));

		// a robot in another patch of grass is passed over for a farther one
		a.transform.position = Vector3.zero;
		b.transform.position = new Vector3(5, 0, 0);
		c.transform.position = new Vector3(0, 0, -10);
		b.GrassID = 2;
		var args = new object[] { 30f, 0f };
		Assert.Equal((c, 10f), (TestScenes.Call(a, "SearchRoleTargetRole", args), (float)args[1]));
		a.GrassID = 2;
		Assert.Equal((b, 5f), (TestScenes.Call(a, "SearchRoleTargetRole", args), (float)args[1]));

		// the wall stops a shot across it, not one past its end
		a.transform.position = new Vector3(200, 15, 235);
		Assert.False((bool)TestScenes.Call(a, "IsCanShoot", 16f, new Vector3(200, 15, 245)));
		Assert.True((bool)TestScenes.Call(a, "IsCanShoot", 16f, new Vector3(215, 15, 245)));

		// 10 beyond the safe ring, a robot walks in and turns idle once it stops moving
		Vector3 safe = ring.sPosSpr.transform.position;
		b.transform.position = c.transform.position = safe;
		a.transform.position = safe + new Vector3(ring.smallRingInfoData.radius + 10.5f, 0, 0);
		a.ResetMaster();
		Host.Frames(60);
		var walking = a.action;
		Host.Frames(40);
		Assert.Equal((EnumAIAction.MoveSafeZone, EnumAIAction.Idel), (walking, a.action));
		Assert.InRange(Vector3.Distance(a.transform.position, safe) - ring.smallRingInfoData.radius, 0.4f, 0.6f);
	}

	[Fact]
	public void GrassHidesRolesHousesDropRoofsRiversSlowThePlayer()
	{
		var gm = TestScenes.Map(1, 3);
		var me = gm.localPlayerActor;
		var ai = gm.aiActorDict[1];
		Func<Role, Shader> shader = r => r.actor.body.GetComponent<SkinnedMeshRenderer>().materials[0].shader;
		Shader visible = shader(ai);
		Vector3 grass = GameObject.Find("Grass").transform.position;
		ai.transform.position = grass;
		Engine.Step(Host.Frame);
		Assert.Equal((1, gm.invisibleShader, false, false), (ai.GrassID, shader(ai), ai.roleInfo.gameObject.activeSelf, ai.shadow.activeSelf));
		// the player walking into its patch sees it, and loses it again on leaving
		me.transform.position = grass;
		Engine.Step(Host.Frame);
		Assert.Equal((gm.translucentShader, true), (shader(ai), ai.shadow.activeSelf));
		me.transform.position = grass + new Vector3(20, 0, 0);
		Engine.Step(Host.Frame);
		Assert.Equal((gm.invisibleShader, false), (shader(ai), ai.shadow.activeSelf));
		ai.transform.position = grass + new Vector3(20, 0, 0);
		Engine.Step(Host.Frame);
		Assert.Equal((-1, visible, true), (ai.GrassID, shader(ai), ai.shadow.activeSelf));

		var roof = GameObject.Find("House").transform.Find("Roof").gameObject;
		me.transform.position = roof.transform.position;
		Engine.Step(Host.Frame);
		Assert.False(roof.activeSelf);
		var river = GameObject.Find("River").transform.position;
		me.transform.position = river;
		Engine.Step(Host.Frame);
		Assert.Equal((true, true, 0.6f), (roof.activeSelf, me.wave.activeSelf, me.roleData.MoveSpeedPercent));
		me.transform.position = river + new Vector3(0, 0, 30);
		Engine.Step(Host.Frame);
		Assert.Equal((false, 1f), (me.wave.activeSelf, me.roleData.MoveSpeedPercent));
	}
}
