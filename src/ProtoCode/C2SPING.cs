// Heartbeat request, no fields.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SPING {
	}
}
