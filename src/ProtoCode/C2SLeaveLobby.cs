// Leave matchmaking, no fields.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SLeaveLobby {
	}
}
