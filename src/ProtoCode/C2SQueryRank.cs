// Leaderboard request; type 1..4 picks the board.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SQueryRank {
		[ProtoMember(1)] public int type;
	}
}
