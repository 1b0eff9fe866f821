// Match found: room, the player's slot, head counts and the shared random seed.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CBattleBegin {
		[ProtoMember(1)] public int roomID;
		[ProtoMember(2)] public int pos;
		[ProtoMember(3)] public int roomPersonCount;
		[ProtoMember(4)] public int robotCountNum;
		[ProtoMember(5)] public int randomSeed;
	}
}
