// Match state of one role, player or bot: identity, props, carried items, weapon slots and hit logs.
using System.Collections.Generic;
using UnityEngine;
using EvroLio.RuntimeDataProtection;

public class RoleData {
	private const int SlotCount = 8;

	public int id;
	public string nickName = string.Empty;
	public bool isAI;
	public int masterID;
	public bool isDead;
	public RoleSex sex;
	public int skillID;
	public Vector3 scopePosition;
	public float sniperRange;
	public int grassID = -1;
	public int houseID = -1;
	public float MoveSpeed = 6f;
	public float MoveSpeedPercent = 1f;

	public Dictionary<RolePropKey, EncryptInt> propDict = new Dictionary<RolePropKey, EncryptInt>();
	public Dictionary<string, EncryptInt> itemNumDict = new Dictionary<string, EncryptInt>();
	public Dictionary<string, UISkillButton> uiButtonDict = new Dictionary<string, UISkillButton>();
	public Dictionary<int, string> weaponIconStateDict = new Dictionary<int, string>();
	public List<string> hitLogList = new List<string>();
	public List<string> atkLogList = new List<string>();

	public EncryptInt Durability {
		get { return propDict[RolePropKey.Durability]; }
		set { propDict[RolePropKey.Durability] = value; }
	}

	// Full hp from the global config, no armor, and every weapon slot empty.
	public void initData(RoleSex sex) {
		this.sex = sex;
		propDict[RolePropKey.Hp] = (int)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("hp");
		propDict[RolePropKey.Durability] = 0;
		for (int i = 0; i < SlotCount; i++) {
			weaponIconStateDict[i] = string.Empty;
		}
	}
}
