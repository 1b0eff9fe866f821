// Claim the award of a leaderboard; type as in C2SQueryRank.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SGetRankAward {
		[ProtoMember(1)] public int type;
	}
}
