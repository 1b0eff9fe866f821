// Skill table; InitData indexes the rows by id.
using System.Collections.Generic;
using Data;

public class SkillInfoList : AssetData<SkillInfoData> {
	private Dictionary<int, SkillInfoData> dataDict = new Dictionary<int, SkillInfoData>();

	public void InitData() {
		dataDict.Clear();
		foreach (SkillInfoData data in dataList) {
			dataDict[data.id] = data;
		}
	}

	// Null for an unknown id (SkillManager checks for it).
	public SkillInfoData GetData(int id) {
		SkillInfoData data;
		return dataDict.TryGetValue(id, out data) ? data : null;
	}
}
