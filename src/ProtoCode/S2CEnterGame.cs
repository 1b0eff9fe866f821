// Enter-game reply: the items the role owns.
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CEnterGame {
		[ProtoMember(1)] public List<ItemInfo> item = new List<ItemInfo>();
	}
}
