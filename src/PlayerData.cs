// The signed-in player: account, role and owned items, and the state of the current room and match.
using System.Collections.Generic;
using ProtoCode;

public class PlayerData {
	/// <summary>
	/// The instance is created on the first read of Instance and kept from then on.
	/// </summary>
	private static PlayerData _instance;
	public static PlayerData Instance {
		get {
			if (_instance == null) {
				_instance = new PlayerData();
			}
			return _instance;
		}
	}

	public string uid = string.Empty;
	public string nickName = string.Empty;
	public ProtoCode.RoleInfo role_mine = new ProtoCode.RoleInfo();
	public Dictionary<string, ItemInfo> itemDict = new Dictionary<string, ItemInfo>();

	public Callback OnRefreshPlayerPropCallback;
	public CommonDelegate.DelegateVoid_Int_Int OnRefreshPlayerInfoCallback;

	public string startGameTime;
	public string enterGameTime;

	public string roomName;
	public int roomID;
	public int roomPlayerCount;
	public int roomSumNum;
	public int robotNum;
	public int randomSeed;
	public List<string> aiNameList = new List<string>();

	public bool isAIModel;
	public bool isViewSpot;
	public bool isViewSkillSpot;
	public bool isAttkerCheckLogic = true;
	public bool isShadow;

	public int Level {
		get { return GetProp(RolePropKey.Level); }
	}

	public int gold {
		get { return GetProp(RolePropKey.Gold); }
		set {
			// The change is taken before the write. Gold of 100 set to 150 calls the callback with
			// (150, 50).
			int change = value - gold;
			SetProp(RolePropKey.Gold, value);
			if (OnRefreshPlayerInfoCallback != null) OnRefreshPlayerInfoCallback(value, change);
		}
	}

	public int diamonds {
		get { return GetProp(RolePropKey.Diamonds); }
		// Unlike gold, setting diamonds raises no callback.
		set { SetProp(RolePropKey.Diamonds, value); }
	}

	private int GetProp(RolePropKey key) {
		// An index past the end of props, or a null role, reads as 0.
		return role_mine != null && (int)key < role_mine.props.Count ? role_mine.props[(int)key] : 0;
	}

	private void SetProp(RolePropKey key, int value) {
		// The list is padded with zeros up to the key. A list of length 1 written at index 3
		// becomes four long, with indexes 1 and 2 set to 0.
		while (role_mine.props.Count <= (int)key) {
			role_mine.props.Add(0);
		}
		role_mine.props[(int)key] = value;
	}
}
