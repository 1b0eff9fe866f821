// One role property: its index in RoleInfo.props and the new value.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class PropInfo {
		[ProtoMember(1)] public int index;
		[ProtoMember(2)] public int value;
	}
}
