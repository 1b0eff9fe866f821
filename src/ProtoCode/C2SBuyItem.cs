// Buy a shop entry by its shop id.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SBuyItem {
		[ProtoMember(1)] public int itemID;
	}
}
