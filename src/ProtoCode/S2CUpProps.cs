// Role property update: changed entries of the role's props.
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class S2CUpProps {
		[ProtoMember(1)] public List<PropInfo> prop = new List<PropInfo>();
	}
}
