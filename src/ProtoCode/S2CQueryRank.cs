// Leaderboard reply: the player's rank and value, last period's rank and award state, seconds to reset, the rows.
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CQueryRank {
		[ProtoMember(1)] public int rank;
		[ProtoMember(2)] public int var;
		[ProtoMember(3)] public int lastRank;
		[ProtoMember(4)] public int awardState;
		[ProtoMember(5)] public int resetTime;
		[ProtoMember(6)] public List<RankInfo> ranksInfos = new List<RankInfo>();
	}
}
