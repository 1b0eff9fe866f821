// Connects to Photon and carries the local client into default_room, again after a drop in a match; kept across scenes.
using UnityEngine;

public class PhotonManager : Photon.PunBehaviour {
	private const string gameVersion = "1.0";
	private static PhotonManager _instance;
	public EnumPhotonState curPhotonState;
	public string default_room;

	public static PhotonManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<PhotonManager>();
				if (_instance == null) {
					_instance = new GameObject("PhotonManager").AddComponent<PhotonManager>();
				}
			}
			return _instance;
		}
	}

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Connect() {
		PhotonNetwork.ConnectUsingSettings(gameVersion);
	}

	public void JoinDefaultRoom() {
		RoomOptions options = new RoomOptions();
		options.MaxPlayers = (byte)PlayerData.Instance.roomPlayerCount;
		PhotonNetwork.JoinOrCreateRoom(default_room, options, TypedLobby.Default);
	}

	public override void OnConnectedToMaster() {
		if (curPhotonState == EnumPhotonState.Room || curPhotonState == EnumPhotonState.Game) {
			JoinDefaultRoom();
		}
	}

	public override void OnJoinedRoom() {
		Debug.Log("[PhotonManager] joined room " + PhotonNetwork.room.Name);
		if (curPhotonState == EnumPhotonState.Game) {
			GameMain.Instance.DroppedReConnect();
			GameMain.Instance.HideNetReconnected();
		}
	}

	// A drop during an online match shows the reconnect label and rejoins the room, where the player is made again.
	public override void OnDisconnectedFromPhoton() {
		if (curPhotonState == EnumPhotonState.Game && !PlayerData.Instance.isAIModel && GameMain.Instance != null && GameMain.Instance.localPlayerActor != null) {
			GameMain.Instance.ShowNetReconnected();
			Connect();
		}
	}
}
