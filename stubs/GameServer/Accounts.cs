// Stand-in for the account store shared by the game and web servers; every method is thread-safe.
using System;
using System.Collections.Generic;
using ProtoCode;

namespace GameServer {
	public static class Accounts {
		static readonly object sync = new object();
		static readonly Dictionary<string, Account> byUid = new Dictionary<string, Account>();
		static readonly List<Account> withRole = new List<Account>();
		static int nextRoleID = 10001;

		// The account of uid, made on first use; an empty uid gets a new one.
		public static Account Login(string uid) {
			lock (sync) {
				if (string.IsNullOrEmpty(uid)) {
					uid = Guid.NewGuid().ToString("N");
				}
				Account a;
				if (!byUid.TryGetValue(uid, out a)) {
					byUid[uid] = a = new Account { uid = uid };
				}
				return a;
			}
		}

		// Gives uid's account a role named nickName that wears and owns modelID (an account keeps its first role);
		// null when another role has the name.
		public static Account CreateRole(string uid, string nickName, string modelID, int gold) {
			Account a = Login(uid);
			lock (sync) {
				if (withRole.Exists(r => r.nickName == nickName && r != a)) {
					return null;
				}
				if (a.role == null) {
					a.nickName = nickName;
					a.items.Add(new ItemInfo { itemID = modelID, itemType = 1 });
					a.role = new ProtoCode.RoleInfo { roleID = nextRoleID++, modelID = modelID, props = { 1, gold, 0 } };
					withRole.Add(a);
				}
				return a;
			}
		}

		public static Account FindRole(int roleID) {
			lock (sync) {
				return withRole.Find(a => a.role.roleID == roleID);
			}
		}

		// Accounts with a role, oldest first.
		public static List<Account> Roles() {
			lock (sync) {
				return new List<Account>(withRole);
			}
		}
	}
}
