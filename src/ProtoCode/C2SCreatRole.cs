// Create-role request for an account with a nickname.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SCreatRole {
		[ProtoMember(1)] public string accountId;
		[ProtoMember(2)] public string nickName;
	}
}
