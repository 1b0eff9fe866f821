// One owned item; itemType 1 means in use, 0 idle.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class ItemInfo {
		[ProtoMember(1)] public string itemID;
		[ProtoMember(2)] public int itemType;
	}
}
