// Matchmaking reply: seconds until the match is expected.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CEnterLobby {
		[ProtoMember(1)] public int matchWillTime;
	}
}
