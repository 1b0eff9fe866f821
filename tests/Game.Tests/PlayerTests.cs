using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	const string Slot = "UIRoot/SkillNode/SkillLayer/UISkillButton(Clone)#";
	readonly Host host = new Host(TextWriter.Null);
	readonly GameMain gm;
	readonly PlayerActor me;
	readonly RoleData d;

	// an AI match with one robot, held still
	public PlayerTests()
	{
		Engine.Reset();
		gm = TestScenes.Map(1, 1);
		me = gm.localPlayerActor;
		d = me.roleData;
		Robot.enabled = false;
	}

	AIActor Robot { get { return gm.aiActorDict.Values.First(); } }
	int Num(string id) { return d.itemNumDict[id]; }
	int Hp { get { return d.propDict[RolePropKey.Hp]; } }
	GunBullet[] Bullets() { return gm.bulletRoot.GetComponentsInChildren<GunBullet>(true); }
	IEnumerable<MapCell> Cells(string id) { return gm.mapCellDict.Values.Where(c => c.itemData.id == id && Vector3.Distance(c.transform.position, me.transform.position) < 1); }
	MapCell Cell(string id) { return Cells(id).Single(); }
	static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.01f, want + " != " + got); }

	// dropped at the player's feet, it shows again 0.1 s later and is walked into
	UISkillButton Take(string id, int num)
	{
		gm.DropSkillMasterClientLoc(id, me.transform.position, num);
		Host.Frames(5);
		return d.uiButtonDict.GetValueOrDefault(id);
	}

	static void Finger(Vector2 at, TouchPhase phase)
	{
		Input.SetTouch(new Touch { fingerId = 3, position = at, phase = phase });
		Engine.Step(Host.Frame);
		if (phase == TouchPhase.Ended) Input.ClearTouches();
	}

	// presses the button's stick, pushes it by `by` for a frame and lets go there
	static void Fire(UISkillButton b, Vector2 by)
	{
		Vector2 c = b.joystick.transform.position;
		Finger(c, TouchPhase.Began);
		Finger(c + by, TouchPhase.Moved);
		Finger(c + by, TouchPhase.Ended);
	}

	[Fact]
	public void TheMoveStickRunsThePlayerAtItsSpeedAndTheRollRunsAlongItsStickFor066Seconds()
	{
		Vector3 start = me.transform.position;
		Vector2 c = Host.Find("UIRoot/Joystick").transform.position;
		Finger(c, TouchPhase.Began);
		Finger(c + new Vector2(0, 40), TouchPhase.Moved);
		// pushed less than its radius, still 6 a second, facing the stick
		Assert.Equal(EnumRoleAction.RUN, me.actor.curAction);
		Near(start + new Vector3(0, 0, 6 * Host.Frame), me.transform.position);
		Near(Vector3.forward, me.actor.transform.forward);
		Finger(c + new Vector2(0, 40), TouchPhase.Ended);
		Assert.Equal(EnumRoleAction.IDLE, me.actor.curAction);
		host.Run("stick UIRoot/Joystick 1 0 1");
		Near(start + new Vector3(6, 0, 6 * Host.Frame), me.transform.position);

		// roll (slot 4, the second button) covers 4 in 0.66 s: 19 frames at 4 / 0.66 a second
		start = me.transform.position;
		host.Run("stick " + Slot + "1/Joystick -1 0 0.1");
		Assert.Equal(EnumRoleAction.ROLL, me.actor.curAction);
		Host.Frames(20);
		Assert.Equal(EnumRoleAction.IDLE, me.actor.curAction);
		Near(start + new Vector3(-19 * 4 / 0.66f / 30, 0, 0), me.transform.position);
	}

	[Fact]
	public void WalkingOntoItemsFillsFreeSlotsStacksUpToTheCapsAndOffersSwapsOnFullSlots()
	{
		gm.DropSkillMasterClientLoc("handgun", me.transform.position + new Vector3(3, 0, 0), 12);
		int cells = gm.mapCellDict.Count;
		host.Run("stick UIRoot/Joystick 1 0 0.5");
		var gun = d.uiButtonDict["handgun"];
		Assert.Equal(("handgun", 12, "12/30"), (d.weaponIconStateDict[1], Num("handgun"), gun.label.text));
		Assert.Equal(cells - 1, gm.mapCellDict.Count);
		// two more stack to 24, then to the stack size 30; a third stays on the map
		for (int i = 0; i < 3; i++) gm.DropSkillMasterClientLoc("handgun", me.transform.position, 12);
		Host.Frames(5);
		Assert.Equal(("30/30", 12), (gun.label.text, Cell("handgun").num));
		Assert.False(gun.btnReplace.activeSelf);

		// armor counts its durability up to var1
		var armor = Take("armor_1", 50);
		Assert.Equal(("armor_1", 50, "50/50"), (d.weaponIconStateDict[6], (int)d.Durability, armor.label.text));
		d.itemNumDict["armor_1"] = 0;
		Take("armor_1", 60);
		Assert.Equal(50, Num("armor_1"));
		// armor always swaps for armor, the old one dropped with its durability
		Take("armor_2", 100);
		Host.Click(armor.btnReplace);
		Assert.Equal(("armor_2", 100, 100, "100/100", 50), (d.weaponIconStateDict[6], Num("armor_2"), (int)d.Durability, armor.label.text, Cell("armor_1").num));
		Assert.False(d.itemNumDict.ContainsKey("armor_1"));

		// full gun slots: a new gun offers to swap each, the swapped one dropped with its count
		Take("rifle", 10);
		Take("shotgun", 6);
		var rifle = d.uiButtonDict["rifle"];
		Take("uzi", 15);
		Assert.All(new[] { "handgun", "rifle", "shotgun" }, id => Assert.True(d.uiButtonDict[id].btnReplace.activeSelf));
		Host.Click(rifle.btnReplace);
		Assert.Same(rifle, d.uiButtonDict["uzi"]);
		Assert.Equal(("uzi", 15, "15/40", 10), (d.weaponIconStateDict[2], Num("uzi"), rifle.label.text, Cell("rifle").num));
		Assert.False(d.itemNumDict.ContainsKey("rifle") || gun.btnReplace.activeSelf || Cells("uzi").Any());
		// a swap to a non-armor item already held is refused: only the prompt goes
		var shotgun = d.uiButtonDict["shotgun"];
		gm.ReplaceWeaponIcon("shotgun", 6, Cell("handgun"));
		Host.Click(shotgun.btnReplace);
		Assert.Equal((6, 30, 12, false), (Num("shotgun"), Num("handgun"), Cell("handgun").num, shotgun.btnReplace.activeSelf));
	}

	[Fact]
	public void FiringTheHandgunSpendsAShotAndSendsItsBulletToItsRangeWithAMuzzleFlash()
	{
		var gun = Take("handgun", 12);
		Vector3 from = me.transform.position + new Vector3(0, 0.5f, 0);
		host.Run("stick " + Slot + "2/Joystick 0 1 0.2");
		Assert.Equal(("11/30", EnumRoleAction.ATK_PISTOL), (gun.label.text, me.actor.curAction));
		Assert.True(gun.cdSpr.fillAmount > 0.9f);
		Host.Frames(3);
		var bullet = Assert.Single(Bullets());
		Assert.Equal((d, 2000), (bullet.sender, bullet.skillID));
		Near(from + new Vector3(0, 0, 12), bullet.endPos);
		Assert.Contains(SkillCacheManager.Instance.handGunMuzzleCache, m => m.gameObject.activeSelf);
		Host.Frames(10);
		Assert.Empty(Bullets());
		Host.Frames(5);
		Assert.Equal((0f, EnumRoleAction.IDLE), (gun.cdSpr.fillAmount, me.actor.curAction));
	}

	[Fact]
	public void APotionCuresWhenItsCountdownEndsUpToTheHpCapAndMovingFirstSpendsNothing()
	{
		var potion = Take("potion_hp_1", 3);
		d.propDict[RolePropKey.Hp] = 50;
		Host.Click(potion.button);
		Assert.Equal((true, EnumRoleAction.CURE), (gm.cureInfo.isRunning, me.actor.curAction));
		Host.Frames(88);
		Assert.Equal((50, 3), (Hp, Num("potion_hp_1")));
		Host.Frames(2);
		Assert.Equal((90, 2, "2/5", false), (Hp, Num("potion_hp_1"), potion.label.text, gm.cureInfo.gameObject.activeSelf));
		// the global hp caps it: 80 + 40 gives 100
		d.propDict[RolePropKey.Hp] = 80;
		Host.Click(potion.button);
		Host.Frames(95);
		Assert.Equal((100, 1), (Hp, Num("potion_hp_1")));
		// moving interrupts it: nothing spent, nothing restored
		d.propDict[RolePropKey.Hp] = 50;
		Host.Click(potion.button);
		host.Run("stick UIRoot/Joystick 0 1 0.1");
		Assert.False(gm.cureInfo.isRunning || gm.cureInfo.gameObject.activeSelf);
		Host.Frames(95);
		Assert.Equal((50, 1), (Hp, Num("potion_hp_1")));
		// the last one clears its slot
		Host.Click(potion.button);
		Host.Frames(95);
		Assert.Equal((90, ""), (Hp, d.weaponIconStateDict[7]));
		Assert.False(d.uiButtonDict.ContainsKey("potion_hp_1") || potion != null);
	}

	[Fact]
	public void ASkillFiresOnlyCooledAndStockedAndNotReleasedInTheCancelBoxEdgesIncluded()
	{
		var gun = Take("handgun", 12);
		Vector2 c = gun.joystick.transform.position;
		// the press shows the aim (the line and one spread mark) and the cancel box, x -100..100, y 240..360
		Finger(c, TouchPhase.Began);
		Assert.True(gm.skillAssist.gameObject.activeSelf && gm.cancelSkill.gameObject.activeSelf);
		Assert.Equal(2, gm.skillAssist.dirParent.transform.childCount);
		Assert.Equal((new Vector2(-100, 240), new Vector2(200, 120)), (gm.cancelSkillPos, gm.cancelSkillSize));
		Finger(new Vector2(100, 360), TouchPhase.Moved);
		Finger(new Vector2(100, 360), TouchPhase.Ended);
		Assert.False(gm.skillAssist.gameObject.activeSelf);
		Fire(gun, new Vector2(-100, 240) - c);
		Assert.Equal((12, EnumRoleAction.IDLE), (Num("handgun"), me.actor.curAction));
		// just outside it fires, then cools 0.6 s: a try meanwhile does nothing
		Fire(gun, new Vector2(100.5f, 300) - c);
		Assert.Equal(11, Num("handgun"));
		Fire(gun, new Vector2(0, 60));
		Assert.Equal(11, Num("handgun"));
		Host.Frames(20);
		Fire(gun, new Vector2(0, 60));
		Assert.Equal(10, Num("handgun"));
		// below the cost of one nothing fires
		Host.Frames(20);
		d.itemNumDict["handgun"] = 0;
		Fire(gun, new Vector2(0, 60));
		Assert.Equal((0, EnumRoleAction.IDLE, true), (Num("handgun"), me.actor.curAction, gun != null));
	}

	[Fact]
	public void ShotgunSpreadsBurstsRepeatTheSniperReachesItsAimAndTheGrenadeBlowsUpOnTheScope()
	{
		// count 3 spreads at 0 and plus and minus atkRangeVar (10) degrees round the stick, here at -26.6
		DataManager.Instance.skillInfoList.GetData(3001).count = 3;
		Fire(Take("shotgun", 6), new Vector2(60, -30));
		Host.Frames(4);
		Assert.Equal(new[] { -37f, -27f, -17f }, Bullets().Select(b => Mathf.Round(Mathf.Atan2(b.endPos.z - b.startPos.z, b.endPos.x - b.startPos.x) * Mathf.Rad2Deg)).OrderBy(a => a));
		// the rifle bursts its count, 3, 0.1 s apart, and so does a robot's rifle fired during that burst
		var rifle = Take("rifle", 10);
		var seen = new HashSet<GunBullet>();
		Robot.roleData.skillID = 3000;
		bool robotFired = false;
		Fire(rifle, new Vector2(60, 0));
		for (int i = 0; i < 30; i++, Engine.Step(Host.Frame))
		{
			seen.UnionWith(Bullets().Where(b => b.skillID == 3000));
			if (seen.Count > 0 && !robotFired) robotFired = SkillManager.Instance.ShootBullet(gm.bulletRoot, Vector3.forward, Robot);
		}
		Assert.Equal((3, 3), (seen.Count(b => b.sender == d), seen.Count(b => b.sender == Robot.roleData)));

		// a bullet started by the tween alone flies with it, halfway in 1 s
		var tweened = new GameObject("Tweened").AddComponent<GunBullet>();
		tweened.InitBullet(Vector3.zero, new Vector3(10, 0, 0));
		Host.Frames(30);
		Assert.True(tweened != null);
		Near(new Vector3(5, 0, 0), tweened.transform.position);

		// the sniper's aim grows while held, its red thread on the actor, and the shot goes that far
		Vector2 c = Take("awm", 3).joystick.transform.position;
		Finger(c, TouchPhase.Began);
		for (int i = 0; i < 30; i++) Finger(c + new Vector2(0, 60), TouchPhase.Moved);
		var thread = me.actor.transform.Find("Weapon_Gun_SniperRifle_RedThread(Clone)");
		float reach = gm.skillAssist.SniperRange();
		Assert.True(reach > 10 && thread.localScale.z > 10);
		Vector3 from = me.transform.position + new Vector3(0, 0.5f, 0);
		Finger(c + new Vector2(0, 60), TouchPhase.Ended);
		Host.Frames(4);
		Assert.True(thread == null);
		Assert.InRange(d.sniperRange, reach, reach + 0.5f);
		Near(from + new Vector3(0, 0, d.sniperRange), Bullets().Single(b => b.skillID == 3003).endPos);

		// the grenade's scope goes half of its 15 each way, the blast lands there, and the last one clears slot 5
		Vector3 at = me.transform.position + new Vector3(7.5f, 0, 7.5f);
		Fire(Take("grenade", 1), new Vector2(30, 30));
		Assert.Equal("", d.weaponIconStateDict[5]);
		Host.Frames(40);
		Near(at, gm.bulletRoot.transform.Find("EffectGrenade(Clone)").position);
	}

	[Fact]
	public void ATapAimsAtTheNearestRobotInRangeAndTheFistPunchesWithItsSenderAndSkill()
	{
		Robot.transform.position = me.transform.position + new Vector3(0, 0, -5);
		var gun = Take("handgun", 12);
		Vector2 c = gun.joystick.transform.position;
		Finger(c, TouchPhase.Began);
		Assert.Equal(EnumAttackDir.Enemy, me.opModel);
		Near(Vector3.back, me.bulletDir);
		Finger(c, TouchPhase.Ended);
		Host.Frames(4);
		Near(me.transform.position + new Vector3(0, 0.5f, -12), Assert.Single(Bullets()).endPos);

		// a punch in the right hand, gone 0.55 s later
		Fire(d.uiButtonDict["fist"], new Vector2(60, 0));
		Host.Frames(4);
		var fist = Assert.Single(me.actor.r_hand.GetComponentsInChildren<Fist>());
		Assert.Equal((d, 1000), (fist.sender, fist.skillID));
		Host.Frames(20);
		Assert.Empty(me.actor.r_hand.GetComponentsInChildren<Fist>());

		// a model driver's attack on a released stick after the assist keeps its facing and shoots ahead
		var model = new GameObject("Model");
		model.SetActive(false);
		var driver = model.AddComponent<Player>();
		driver.man = new GameObject("Man");
		driver.man.AddComponent<SkinnedMeshRenderer>();
		model.SetActive(true);
		model.transform.rotation = Quaternion.Euler(0, 90, 0);
		driver.ShowAssist();
		driver.SetAttackEvent(new GameObject("Stick").AddComponent<Joystick>());
		Near(Vector3.right, model.transform.forward);
		Near(Vector3.right, driver.bullteDir);
	}
}
