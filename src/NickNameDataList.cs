// Nickname table: a name is a random row's prefix joined to a random row's suffix.
using UnityEngine;
using Data;

public class NickNameDataList : AssetData<NickNameData> {
	public string GetNickName() {
		if (dataList.Count == 0) {
			return string.Empty;
		}
		string prefix = dataList[Random.Range(0, dataList.Count)].prefixEn;
		string suffix = dataList[Random.Range(0, dataList.Count)].suffixEn;
		return prefix + suffix;
	}
}
