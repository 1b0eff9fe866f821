// One bot weapon: its item, shots left (-1 for no limit), its skill data and the cooldown since the last shot.
public class AIWeaponData {
	public string itemID;
	public int num;
	public SkillInfoData skillInfo;
	private float cdTime;

	public void InitData() {
		int skillID = Singleton<DataManager>.Instance.itemDataList.GetData(itemID).var1;
		skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
		cdTime = skillInfo != null ? skillInfo.coolDown : 0f;
	}

	public void Update(float deltaTime) {
		cdTime += deltaTime;
	}

	public bool IsCanShoot() {
		return num != 0 && skillInfo != null && cdTime >= skillInfo.coolDown;
	}

	public void Shoot() {
		if (num > 0) {
			num--;
		}
		cdTime = 0f;
	}
}
