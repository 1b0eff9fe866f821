// Stand-in for the game server's side of one client link: reads framed commands and answers each one.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using EvroLio.Utils;
using ProtoCode;

namespace GameServer {
	public class Session {
		const int NoRole = 1001, NoItem = 1005, NameTaken = 1004, NoGold = 1011;
		const int StartGold = 1000, AdGold = 100, AdFinishGold = 900, MatchSeconds = 2, RoomSize = 10;
		internal static ShopInfoDataList shop;
		internal static RankAwardList awards;
		static int nextRoom;

		readonly TcpClient client;
		readonly Random random = new Random();
		Account account;
		bool adWatching;
		int lobby;

		public Session(TcpClient client) {
			this.client = client;
		}

		// Loads the shop and award tables from Assets/Data/Raw.
		internal static void LoadTables() {
			shop = (ShopInfoDataList)DataFromJsonImporter.Import(typeof(ShopInfoDataList), UnityEngine.Engine.AssetsRoot);
			awards = (RankAwardList)DataFromJsonImporter.Import(typeof(RankAwardList), UnityEngine.Engine.AssetsRoot);
			awards.InitData();
		}

		public void Run() {
			try {
				NetworkStream s = client.GetStream();
				byte[] head = new byte[8];
				while (ReadFull(s, head)) {
					byte[] payload = new byte[BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
					if (!ReadFull(s, payload)) {
						break;
					}
					lock (this) {
						Handle(BinaryPrimitives.ReadInt32BigEndian(head), payload);
					}
				}
			} catch (Exception e) {
				if (!(e is IOException || e is ObjectDisposedException)) {
					Console.WriteLine("[GameServer] client dropped: " + e.Message);
				}
			}
			Close();
		}

		public void Close() {
			client.Close();
		}

		void Handle(int command, byte[] data) {
			switch (command) {
			case ProtocolCommand.protobuf_Ping:
				// the heartbeat only keeps the link; the client listens for no answer
				return;
			case ProtocolCommand.protobuf_CreatRole:
				C2SCreatRole create = SocketManager.ProtoBuf_Deserialize<C2SCreatRole>(data);
				Account made = Accounts.CreateRole(create.accountId, create.nickName, shop.dataList[0].itemID, StartGold);
				if (made == null) {
					Error(NameTaken);
				} else {
					account = made;
					Send(command, new S2CCreatRole { roleInfo = made.role });
				}
				return;
			case ProtocolCommand.protobuf_EnterGame:
				account = Accounts.FindRole(SocketManager.ProtoBuf_Deserialize<C2SEnterGame>(data).roleId);
				if (account == null) {
					Error(NoRole);
				} else {
					S2CEnterGame reply = new S2CEnterGame();
					lock (account) {
						reply.item.AddRange(account.items);
					}
					Send(command, reply);
				}
				return;
			}
			if (account == null) {
				Error(NoRole);
				return;
			}
			lock (account) {
				Play(command, data);
			}
		}

		// The commands of a role that entered the game.
		void Play(int command, byte[] data) {
			switch (command) {
			case ProtocolCommand.protobuf_EnterLobby:
				int ticket = ++lobby;
				Send(command, new S2CEnterLobby { matchWillTime = MatchSeconds });
				Task.Delay(MatchSeconds * 1000).ContinueWith(t => BattleBegin(ticket));
				break;
			case ProtocolCommand.protobuf_LeaveLobby:
				lobby++;
				Send(command, new C2SLeaveLobby());
				break;
			case ProtocolCommand.protobuf_BuyItem:
				ShopInfoData entry = shop.dataList.Find(d => d.id == SocketManager.ProtoBuf_Deserialize<C2SBuyItem>(data).itemID);
				if (entry == null) {
					Error(NoItem);
				} else if (account.role.props[(int)RolePropKey.Gold] < entry.price) {
					Error(NoGold);
				} else {
					ItemInfo item = account.items.Find(i => i.itemID == entry.itemID);
					if (item == null) {
						account.items.Add(item = new ItemInfo { itemID = entry.itemID });
					}
					Wear(item);
					AddGold(-entry.price);
					Send(command, item);
				}
				break;
			case ProtocolCommand.protobuf_UseItem:
				C2SUseItem use = SocketManager.ProtoBuf_Deserialize<C2SUseItem>(data);
				ItemInfo owned = account.items.Find(i => i.itemID == use.itemID);
				if (owned == null) {
					Error(NoItem);
				} else {
					Wear(owned);
					Send(command, use);
				}
				break;
			case ProtocolCommand.protobuf_QueryRank:
				Send(command, Rank(SocketManager.ProtoBuf_Deserialize<C2SQueryRank>(data).type));
				break;
			case ProtocolCommand.protobuf_GetRankAward:
				C2SGetRankAward claim = SocketManager.ProtoBuf_Deserialize<C2SGetRankAward>(data);
				S2CQueryRank board = Rank(claim.type);
				if (board.awardState == 1) {
					account.awarded[claim.type] = true;
					AddGold(awards.GetAwardNum(claim.type, board.lastRank));
				}
				Send(command, claim);
				break;
			case ProtocolCommand.protobuf_UnityAD:
				adWatching = true;
				AddGold(AdGold);
				Send(command, SocketManager.ProtoBuf_Deserialize<C2SSeeUnityAd>(data));
				break;
			case ProtocolCommand.protobuf_UnityADFinish:
				if (adWatching) {
					adWatching = false;
					AddGold(AdFinishGold);
				}
				Send(command, new C2SSeeUnityAdFinish());
				break;
			default:
				Console.WriteLine("[GameServer] unknown command " + command);
				break;
			}
		}

		// Matched when the wait is over, unless the player left or queued again: a room of the player and robots.
		void BattleBegin(int ticket) {
			lock (this) {
				if (ticket == lobby) {
					Send(ProtocolCommand.protobuf_BattleBegin, new S2CBattleBegin {
						roomID = ++nextRoom, pos = 0, roomPersonCount = 1, robotCountNum = RoomSize, randomSeed = random.Next()
					});
				}
			}
		}

		// A board (1, 2: today's wins, defeats; 3, 4: the week's) of every role, oldest first; no match results reach
		// the server, so each value is 0 and the standing counts as the last period's too.
		S2CQueryRank Rank(int type) {
			S2CQueryRank reply = new S2CQueryRank();
			foreach (Account a in Accounts.Roles()) {
				reply.ranksInfos.Add(new RankInfo { rank = reply.ranksInfos.Count + 1, nickName = a.nickName });
				if (a == account) {
					reply.rank = reply.lastRank = reply.ranksInfos.Count;
				}
			}
			bool valid = type >= 1 && type <= 4;
			reply.awardState = valid && reply.lastRank > 0 && !account.awarded[type] ? 1 : 0;
			DateTime now = DateTime.Now, reset = now.Date.AddDays(type > 2 ? 7 - ((int)now.DayOfWeek + 6) % 7 : 1);
			reply.resetTime = (int)(reset - now).TotalSeconds;
			return reply;
		}

		void Wear(ItemInfo item) {
			foreach (ItemInfo i in account.items) {
				i.itemType = 0;
			}
			item.itemType = 1;
			account.role.modelID = item.itemID;
		}

		void AddGold(int gold) {
			int value = account.role.props[(int)RolePropKey.Gold] += gold;
			S2CUpProps up = new S2CUpProps();
			up.prop.Add(new PropInfo { index = (int)RolePropKey.Gold, value = value });
			Send(ProtocolCommand.protobuf_UpProps, up);
		}

		void Error(int code) {
			Send(ProtocolCommand.protobuf_ErrorCode, new S2CErrorCode { errorCode = code });
		}

		void Send<T>(int command, T msg) {
			MemoryStream ms = new MemoryStream();
			ms.Write(new byte[8], 0, 8);
			ProtoBuf.Serializer.Serialize(ms, msg);
			byte[] frame = ms.ToArray();
			BinaryPrimitives.WriteInt32BigEndian(frame, command);
			BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), frame.Length - 8);
			try {
				client.GetStream().Write(frame, 0, frame.Length);
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) {
			}
		}

		static bool ReadFull(NetworkStream s, byte[] buf) {
			for (int got = 0; got < buf.Length; ) {
				int n = s.Read(buf, got, buf.Length - got);
				if (n <= 0) {
					return false;
				}
				got += n;
			}
			return true;
		}
	}
}
