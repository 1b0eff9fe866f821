// Create-role reply: the new role.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CCreatRole {
		[ProtoMember(1)] public RoleInfo roleInfo;
	}
}
