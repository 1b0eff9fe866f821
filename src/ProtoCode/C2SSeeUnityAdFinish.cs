// The rewarded ad was watched to the end, no fields.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SSeeUnityAdFinish {
	}
}
