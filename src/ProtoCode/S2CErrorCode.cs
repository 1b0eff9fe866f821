// Error reply carrying the server's error code.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CErrorCode {
		[ProtoMember(1)] public int errorCode;
	}
}
