// Ask to watch a rewarded ad; type 0 is the store's free gold.
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class C2SSeeUnityAd {
		[ProtoMember(1)] public int type;
	}
}
