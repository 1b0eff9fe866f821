// Leaderboard award table; InitData groups the rows by leaderboard type.
using System.Collections.Generic;
using Data;

public class RankAwardList : AssetData<RankAwardData> {
	private Dictionary<int, List<RankAwardData>> typeDict = new Dictionary<int, List<RankAwardData>>();

	public void InitData() {
		typeDict.Clear();
		foreach (RankAwardData data in dataList) {
			if (!typeDict.ContainsKey(data.type)) {
				typeDict.Add(data.type, new List<RankAwardData>());
			}
			typeDict[data.type].Add(data);
		}
	}

	// Gold for a rank on a leaderboard type; 0 when no row covers it, e.g. an unranked 0.
	public int GetAwardNum(int type, int rank) {
		List<RankAwardData> list;
		if (typeDict.TryGetValue(type, out list)) {
			foreach (RankAwardData data in list) {
				if (rank >= data.rankMin && rank <= data.rankMax) {
					return data.award;
				}
			}
		}
		return 0;
	}
}
