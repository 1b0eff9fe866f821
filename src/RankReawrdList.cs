// The leaderboard award table under the second name that DataManager also keeps.
public class RankReawrdList : RankAwardList {
}
