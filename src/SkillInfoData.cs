// Row of skill.json: one skill (the attack of a weapon item) with its numbers, effects and sounds.
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(SkillInfoList), jsonPath = @"Assets/Data/Raw/skill.json", assetPath = @"Assets/Data/SkillInfoList.asset")]
public class SkillInfoData {
	public int id;
	public string itemId;
	public string name;
	public EnumRoleAction action;
	public int atk;
	public int atkRange;
	public int atkRangeVar;
	public int atkDistance;
	public int count;
	public float speed;
	public float coolDown;
	public string effect_bullet = string.Empty;
	public string effect_openfire = string.Empty;
	public string muzzle_tx001 = string.Empty;
	public string bulletSfx;
	public string bulletHitSfx;
}
