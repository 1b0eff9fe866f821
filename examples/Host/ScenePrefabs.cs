// Host prefabs of a match: role skins and robots, goods, skill buttons, bullets, the models the item data names, blank sound clips, and the clips' animation events.
using System;
using System.Collections.Generic;
using EvroLio.Utils;
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
	// an inactive root filled by fill, stored as the prefab at path (clones come out active)
	public static GameObject Prefab(string path, Action<GameObject> fill)
	{
		var go = Node(path.Substring(path.LastIndexOf('/') + 1), null, false);
		fill(go);
		Engine.RegisterPrefab(path, go);
		go.SetActive(true);
		return go;
	}

	// a blank clip (silent, one second) at path, as missing art is
	static void Sound(string path)
	{
		Engine.RegisterAsset(path, AudioClip.Create(path.Substring(path.LastIndexOf('/') + 1), 44100, 1, 44100, false));
	}

	// a scene's music: a SoundTrigger with the name of its clip, as the inspector sets it
	static void Music(string name)
	{
		Node("Music").AddComponent<SoundTrigger>().audioName = name;
	}

	static void GunBulletParts(GameObject go)
	{
		go.AddComponent<GunBullet>().effect = Node("Effect", go);
		Area(go, Vector3.zero, Vector3.one * 0.5f, true);
	}

	// a role: view, script, controller, the animated actor with body and hands, hp bar, shadow and water wave
	static T Role<T>(GameObject go) where T : Role
	{
		go.AddComponent<PhotonView>();
		var role = go.AddComponent<T>();
		role.ac = go.AddComponent<CharacterController>();
		var actor = role.actor = Part<Actor>("Actor", go);
		actor.animator = actor.gameObject.AddComponent<Animator>();
		actor.curItemId = ""; // as a saved prefab holds it: the engine serializes strings as never null
		actor.body = Node("Body", actor.gameObject);
		actor.body.AddComponent<SkinnedMeshRenderer>();
		actor.l_hand = Node("L_Hand", actor.gameObject);
		actor.l_hand.transform.localPosition = new Vector3(-0.3f, 1, 0.5f);
		actor.r_hand = Node("R_Hand", actor.gameObject);
		actor.r_hand.transform.localPosition = new Vector3(0.3f, 1, 0.5f);
		actor.bosom = Node("Bosom", actor.gameObject);
		role.roleInfo = Part<RoleInfo>("RoleInfo", go);
		role.roleInfo.hpSpr = Part<UISprite>("Hp", role.roleInfo.gameObject);
		role.roleInfo.nameLabel = Part<UILabel>("Name", role.roleInfo.gameObject);
		role.shadow = Node("Shadow", go);
		role.wave = Node("Wave", go, false);
		return role;
	}

	static void Robot(GameObject go)
	{
		var ai = Role<AIActor>(go);
		ai.agentObj = Node("Agent", go);
		ai.agent = ai.agentObj.AddComponent<NavMeshAgent>();
	}

	static void RegisterMatchPrefabs()
	{
		var fire = new List<(float, string)> { (0.1f, "EventOpenFire"), (0.5f, "EventOpenFireOver") };
		foreach (var a in new[] { EnumRoleAction.ATTACK, EnumRoleAction.ATK_PISTOL, EnumRoleAction.ATK_AIR, EnumRoleAction.ATK_GOURP })
			Animator.DefaultEvents[(int)a] = fire;
		Animator.DefaultEvents[(int)EnumRoleAction.CAST] = new List<(float, string)> { (0.3f, "EventCast") };
		Animator.DefaultEvents[(int)EnumRoleAction.CURE] = new List<(float, string)> { (0.3f, "EventCure") };

		Prefab("Prefabs/Role/AIRole", Robot);
		Prefab("Prefabs/Role/AI_Woman_Role", Robot);
		Prefab("Prefabs/Icon/Goods", go =>
		{
			go.AddComponent<MapCell>();
			Area(go, Vector3.zero, Vector3.one * 1.5f, true);
		});
		Prefab("Prefabs/UISkillButton", go =>
		{
			var b = go.AddComponent<UISkillButton>();
			b.button = Node("Button", go);
			b.button.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			b.btnBG = Part<UISprite>("BG", b.button);
			b.cdSpr = Part<UISprite>("CD", b.button);
			b.label = Part<UILabel>("Num", b.button);
			b.btnReplace = Node("Replace", b.button);
			b.joystick = Part<Joystick>("Joystick", go);
			b.joystick.joystickType = EnumJoystickType.Skill;
			b.joystick.radius = 60;
			b.joystick.lighting = Part<UISprite>("Lighting", b.joystick.gameObject);
		});
		Prefab("Prefabs/Bullet/Fist", go =>
		{
			go.AddComponent<Fist>();
			Area(go, Vector3.zero, Vector3.one * 0.05f, true);
		});
		Prefab("Prefabs/Bullet/ParabolaBullet", go => go.AddComponent<ParabolaBullet>());
		foreach (string s in new[] { "getGun", "getItem", "player_run", "player_run_river", "eat_hp_potion" }) Sound("Audio/sfx/" + s);

		var skills = (SkillInfoList)DataFromJsonImporter.Import(typeof(SkillInfoList), Engine.AssetsRoot);
		foreach (var s in skills.dataList)
		{
			if (!string.IsNullOrEmpty(s.effect_bullet)) Prefab(s.effect_bullet, GunBulletParts);
			foreach (string sfx in new[] { s.bulletSfx, s.bulletHitSfx })
				if (!string.IsNullOrEmpty(sfx)) Sound(sfx);
		}
		var items = (ItemDataList)DataFromJsonImporter.Import(typeof(ItemDataList), Engine.AssetsRoot);
		foreach (var d in items.dataList)
		{
			// weapon models carry the muzzle the skills name, ground models are plain; the title builds the role previews
			foreach (string m in new[] { d.model, d.model_women })
				if (!string.IsNullOrEmpty(m) && Resources.Load(m) == null) Prefab(m, go => Node("muzzle", go));
			if (d.var2.StartsWith("Prefabs/Role/")) Prefab(d.var2, go => Role<PlayerActor>(go));
			else if (!string.IsNullOrEmpty(d.modelItem)) Prefab(d.modelItem, go => { });
		}
	}
}
