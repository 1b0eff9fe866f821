// Host builder of the Map scene: its music, GameMain with its UI, birth and item slots for a room of ten, hiding places, the poison ring, skills and the main camera.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Twelve birth points are more than the ten UIRoomLoading slots of the title room, and each
	/// gets three item slots, so 36 item slots in all.
	/// </summary>
	public const int BirthSlots = 12;

	// a new child of parent holding a T
	public static T Part<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Node(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// BoxCollider.size is the full box, so a size of 12 reaches 6 either way from position. Grass,
	/// house and river are built as triggers, and the wall as a solid collider.
	/// </summary>
	static void Area(GameObject go, Vector3 position, Vector3 size, bool trigger)
	{
		go.transform.position = position;
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
	}

	static void RegisterMap()
	{
		// These two calls run at registration, apart from the builder lambda handed to
		// RegisterScene below.
		RegisterMatchPrefabs();
		Sound("Audio/bgm_battle");
		Engine.RegisterScene("Map", () =>
		{
			Music("bgm_battle");
			// The four roots are made with active false and switched on only by the closing loop.
			// In Unity, the Awake of each component added to them waits until every field below
			// has been set.
			var cam = Node("MainCamera", null, false);
			// The MainCamera tag is what Unity's Camera.main looks for.
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraFollow>();
			cam.AddComponent<CameraShakeEffect>();
			cam.AddComponent<CameraStretch>();
			var world = Node("World", null, false);
			var ui = Node("UIRoot", null, false);
			// Moving UIRoot to z -1000 keeps the UI tree and its camera well clear of the world,
			// which lies around (200, 15, 200).
			ui.transform.position = new Vector3(0, 0, -1000);
			var root = Node("GameMain", null, false);
			root.AddComponent<PhotonView>();
			var gm = root.AddComponent<GameMain>();
			// Shader.Find gives null when no shader of that name is available, so either field may
			// end up null.
			gm.translucentShader = Shader.Find("Translucent");
			gm.invisibleShader = Shader.Find("Invisible");

			// the UI: skill slots, move stick, labels, cure, small map, kill feed and the result panel
			gm.uiRoot = ui;
			gm.uiCamera = ui.AddComponent<Camera>();
			var info = ui.AddComponent<UISkillInfo>();
			info.skillNode = Node("SkillNode", ui);
			info.skillLayer = Node("SkillLayer", info.skillNode);
			info.assistSkillLayer = Node("AssistSkillLayer", info.skillNode);
			for (int i = 0; i < 8; i++)
			{
				info.iconList.Add(Node("Icon" + i, info.skillNode));
				// The icons form a grid of four columns and two rows. For example, Icon5 has i % 4
				// = 1 and i / 4 = 1, so it sits at (300, -150, 0); Icon0 sits at (150, -300, 0).
				info.iconList[i].transform.localPosition = new Vector3(150 + 150 * (i % 4), -300 + 150 * (i / 4), 0);
			}
			var stick = Part<Joystick>("Joystick", ui);
			stick.transform.localPosition = new Vector3(-400, -250, 0);
			stick.lighting = Part<UISprite>("Lighting", stick.gameObject);
			gm.btnClose = Node("Close", ui);
			gm.aliveNumLabel = Part<UILabel>("Alive", ui);
			gm.killNumLabel = Part<UILabel>("Kill", ui);
			gm.pingLabel = Part<UILabel>("Ping", ui);
			gm.pingIcon = Part<UISprite>("PingIcon", ui);
			gm.roomNameLabel = Part<UILabel>("RoomName", ui);
			gm.cancelSkill = Part<UISprite>("CancelSkill", ui);
			gm.cancelSkill.transform.localPosition = new Vector3(0, 300, 0);
			gm.cancelSkill.height = 60;
			gm.cureInfo = Part<CureInfo>("CureInfo", ui);
			gm.cureInfo.timeLabel = Part<UILabel>("Time", gm.cureInfo.gameObject);
			gm.cureInfo.slider = Part<UISlider>("Slider", gm.cureInfo.gameObject);
			var small = gm.smallMap = Part<SmallMap>("SmallMap", ui);
			small.player = Node("Player", small.gameObject);
			small.smallRing = Node("SmallRing", small.gameObject);
			small.bigRing = Node("BigRing", small.gameObject);
			gm.killTipsRoot = Node("KillTips", ui);
			gm.killInfoPrefab = Part<UILabel>("KillInfo", ui, false).gameObject;
			// each feed line fades out after three seconds and is handed back to GameMain
			var fade = gm.killInfoPrefab.AddComponent<TweenAlpha>();
			(fade.from, fade.to, fade.delay) = (1, 0, 3);
			// The delegate names HideKillInfo as a string on gm, so renaming that method in
			// GameMain leaves the tween calling nothing.
			fade.onFinished.Add(new EventDelegate(gm, "HideKillInfo"));
			gm.poisonEffect = Node("PoisonEffect", ui, false);
			gm.netReconnected = Node("NetReconnected", ui, false);
			gm.netReconnectedLabel = Part<UILabel>("Label", gm.netReconnected);
			gm.spot = Node("Spot", ui, false);
			var result = gm.gameResult = Part<GameResult_NGUI>("GameResult", ui, false);
			result.titleLabel = Part<UILabel>("Title", result.gameObject);
			result.rankLabel = Part<UILabel>("Rank", result.gameObject);
			result.killLabel = Part<UILabel>("Kill", result.gameObject);
			result.killerLabel = Part<UILabel>("Killer", result.gameObject);
			result.btnClose = Node("Close", result.gameObject);

			// the world: players, birth slots on a ring round the centre, three item slots (refresh ids 1..3) inward of each
			gm.playerRoot = Node("Players", world).transform;
			gm.playerPosRoot = Node("PlayerPos", world);
			gm.itemPosRoot = Node("ItemPos", world);
			Vector3 centre = new Vector3(200, 15, 200);
			for (int i = 0; i < BirthSlots; i++)
			{
				// The angle steps by 30 degrees. Slot 0 lands at (320, 15, 200) and slot 3, at 90
				// degrees, at (200, 15, 320), each 120 from the centre.
				float a = i * 2 * Mathf.PI / BirthSlots;
				Vector3 pos = centre + new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * 120;
				var birth = Part<PlayerBirthInfo>("Birth" + i, gm.playerPosRoot);
				birth.transform.position = pos;
				birth.birthObj = Node("Mark", birth.gameObject);
				for (int k = 0; k < 3; k++)
				{
					var item = Part<ItemPosInfo>("Item" + i + "_" + k, gm.itemPosRoot);
					// Item k sits 5 + 4k toward the centre, so the three items are 5, 9 and 13
					// inward. For slot 0 that gives x = 315, 311 and 307.
					item.transform.position = pos + (centre - pos).normalized * (5 + 4 * k);
					item.refreshID = (EnumRefreshID)(k + 1);
					item.itemPosObj = Node("Mark", item.gameObject);
				}
			}
			// in the middle: a grass patch, a house with its roof, a river and a wall
			var grass = Part<Grass>("Grass", world);
			grass.id = 1;
			grass.gameObject.AddComponent<MeshRenderer>();
			// Each area is 40 from the centre (grass to the south, house to the east, river to the
			// west, wall to the north), well inside the ring of birth points at radius 120.
			Area(grass.gameObject, new Vector3(200, 15, 160), new Vector3(12, 2, 12), true);
			var house = Part<House>("House", world);
			house.id = 1;
			house.roof = Node("Roof", house.gameObject);
			Area(house.gameObject, new Vector3(240, 15, 200), new Vector3(12, 2, 12), true);
			Area(Part<River>("River", world).gameObject, new Vector3(160, 15, 200), new Vector3(6, 2, 30), true);
			Area(Part<Wall>("Wall", world).gameObject, new Vector3(200, 15, 240), new Vector3(10, 4, 1), false);
			gm.goodsRoot = Node("Goods", world);
			gm.bulletRoot = Node("Bullets", world);
			var assist = gm.skillAssist = Part<SkillAssist>("SkillAssist", world, false);
			// Euler(90, 0, 0) turns the local XY plane onto the world XZ plane, so the UITexture
			// children lie flat on the ground.
			assist.transform.rotation = Quaternion.Euler(90, 0, 0);
			assist.skillRnage = Node("Range", assist.gameObject);
			assist.dirParent = Node("Dir", assist.gameObject);
			assist.line = Part<UITexture>("Line", assist.dirParent);
			assist.dirTextureClone = Part<UITexture>("DirMark", assist.gameObject, false);
			assist.scope = Part<UITexture>("Scope", assist.gameObject, false);
			var ring = Part<PoisonRingManager>("PoisonRingManager", world);
			ring.bPosSpr = Node("BigRing", ring.gameObject);
			ring.sPosSpr = Node("SmallRing", ring.gameObject);
			// The ring manager lives in the world, but its two labels are parented to the UI tree.
			ring.distanceLabel = Part<UILabel>("Distance", ui);
			ring.shrinkLael = Part<UILabel>("Shrink", ui);

			// skills: effect templates held inactive, and two pooled muzzle flashes per gun
			var skills = Part<SkillManager>("SkillManager", world);
			var cache = skills.gameObject.AddComponent<SkillCacheManager>();
			var templates = Node("Templates", skills.gameObject, false);
			skills.effectHit = Node("EffectHit", templates);
			skills.effectGrenade = Node("EffectGrenade", templates);
			skills.effectSniperBullet = Node("EffectSniperBullet", templates);
			GunBulletParts(skills.effectSniperBullet);
			skills.effectInfrared = Part<Infrared>("Weapon_Gun_SniperRifle_RedThread", templates).gameObject;
			// Each of the five muzzle lists gets two inactive MuzzleEffect objects. All ten hang
			// directly under the SkillManager object.
			foreach (var pool in new[] { cache.handGunMuzzleCache, cache.akGunMuzzleCache, cache.shotGunMuzzleCache, cache.uizMuzzleCache, cache.sniperMuzzleCache })
				for (int i = 0; i < 2; i++) pool.Add(Part<MuzzleEffect>("Muzzle", skills.gameObject, false));

			// awake in the order GameMain needs: the camera and the ring manager before it
			foreach (var go in new[] { cam, world, ui, root }) go.SetActive(true);
		});
	}
}
