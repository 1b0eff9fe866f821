// Command ids of the game server protocol; a frame's first int says which message follows.
namespace ProtoCode {
	public class ProtocolCommand {
		public const int protobuf_ErrorCode = 1;
		public const int protobuf_Ping = 2;
		public const int protobuf_EnterGame = 3;
		public const int protobuf_CreatRole = 4;
		public const int protobuf_UpProps = 5;
		public const int protobuf_UseItem = 6;
		public const int protobuf_BuyItem = 7;
		public const int protobuf_UnityAD = 8;
		public const int protobuf_UnityADFinish = 9;
		public const int protobuf_EnterLobby = 10;
		public const int protobuf_LeaveLobby = 11;
		public const int protobuf_BattleBegin = 12;
		public const int protobuf_QueryRank = 13;
		public const int protobuf_GetRankAward = 14;
	}
}
