// One leaderboard row.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class RankInfo {
		/// <summary>
		/// The member numbers 1 to 3 are the protobuf wire tags, so both sides must use the same
		/// ones.
		/// </summary>
		[ProtoMember(1)] public int rank;
		[ProtoMember(2)] public string nickName;
		[ProtoMember(3)] public int var;
	}
}
