// The player's role on the server: id, worn model item and properties by RolePropKey index.
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoCode {
	[ProtoContract]
	public class RoleInfo {
		[ProtoMember(1)] public int roleID;
		[ProtoMember(2)] public string modelID;
		[ProtoMember(3)] public List<int> props = new List<int>();
	}
}
