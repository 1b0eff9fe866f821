// Equip an owned item by item id.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SUseItem {
		[ProtoMember(1)] public string itemID;
	}
}
