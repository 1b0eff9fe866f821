// Enter-game request for a role.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SEnterGame {
		[ProtoMember(1)] public int roleId;
	}
}
