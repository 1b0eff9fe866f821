// Stand-in for the game server's account record: the uid, its role (null until created), nickname and owned items.
using System.Collections.Generic;
using ProtoCode;

namespace GameServer {
	public class Account {
		public string uid;
		public string nickName;
		public ProtoCode.RoleInfo role;
		public readonly List<ItemInfo> items = new List<ItemInfo>();
		// Rank award claimed, by board 1..4.
		public readonly bool[] awarded = new bool[5];
	}
}
