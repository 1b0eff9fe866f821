// Row of rank_award.json: the gold that ranks rankMin..rankMax earn on leaderboard type (1 to 4).
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(RankAwardList), jsonPath = @"Assets/Data/Raw/rank_award.json", assetPath = @"Assets/Data/RankAwardList.asset")]
public class RankAwardData {
	public int id;
	public int type;
	public int rankMin;
	public int rankMax;
	public int award;
}
