// Stand-in for Photon PUN's PhotonNetwork (network library and its cloud): one local client, master of its own room.
using System;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork {
	public static readonly PhotonPlayer player = new PhotonPlayer(true, 1, "");
	public static bool connected { get; private set; }
	public static Room room { get; private set; }
	public static bool isMasterClient { get { return room != null; } }
	public static PhotonPlayer[] playerList { get { return room != null ? new PhotonPlayer[] { player } : new PhotonPlayer[0]; } }
	static int lastViewId;

	public static bool ConnectUsingSettings(string gameVersion) {
		connected = true;
		SendMonoMessage("OnConnectedToMaster");
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		if (!connected || room != null) {
			Debug.LogError("JoinOrCreateRoom failed: " + (connected ? "already in a room" : "not connected"));
			return false;
		}
		room = new Room(roomName, roomOptions == null ? (byte)0 : roomOptions.MaxPlayers);
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	public static bool LeaveRoom() {
		if (room == null) return false;
		room = null;
		SendMonoMessage("OnLeftRoom");
		return true;
	}

	public static int GetPing() { return 0; }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null) {
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null || room == null) {
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + (room == null ? ". Client should be in a room." : ". Not found in Resources."));
			return null;
		}
		// The ids are set on the prefab's views while it is cloned, so the clone's Awake sees them.
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		foreach (PhotonView v in views) {
			v.viewID = player.ID * 1000 + ++lastViewId;
			v.owner = player;
			v.instantiationData = data;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) {
			v.viewID = 0;
			v.owner = null;
			v.instantiationData = null;
		}
		return go;
	}

	static void SendMonoMessage(string methodName, params object[] args) {
		Type[] types = Type.GetTypeArray(args);
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour))) {
			if (o == null) continue;
			for (Type t = o.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				if (m != null) {
					m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null);
					break;
				}
			}
		}
	}
}
