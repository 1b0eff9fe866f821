// Stand-in for Photon PUN's PhotonNetwork (network library and its cloud): one local client, master of the room it makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork {
	public static readonly PhotonPlayer player = new PhotonPlayer(true, 1, "");
	public static bool connected { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer masterClient { get; private set; }
	public static bool isMasterClient { get { return room != null && masterClient == player; } }
	public static PhotonPlayer[] playerList { get { return room != null ? players.ToArray() : new PhotonPlayer[0]; } }
	static readonly List<PhotonPlayer> players = new List<PhotonPlayer> { player };
	static int lastViewId, lastActorId = 1;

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
		room = new Room(roomName);
		masterClient = player;
		SendMonoMessage("OnJoinedRoom");
		return true;
	}

	public static bool LeaveRoom() {
		if (room == null) return false;
		Clear();
		SendMonoMessage("OnLeftRoom");
		return true;
	}

	static void Clear() {
		room = null;
		masterClient = null;
		players.RemoveRange(1, players.Count - 1);
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer) {
		if (!isMasterClient || !players.Contains(masterClientPlayer)) return false;
		masterClient = masterClientPlayer;
		SendMonoMessage("OnMasterClientSwitched", masterClientPlayer);
		return true;
	}

	// Stand-in hooks for what the cloud reports: a remote player joins or leaves the room (a leaving master hands over
	// to the local player, the lowest actor id), and the link drops (PUN's cleanup destroys the local player's objects).
	public static PhotonPlayer AddRemotePlayer(string nickName) {
		PhotonPlayer p = new PhotonPlayer(false, ++lastActorId, nickName);
		players.Add(p);
		SendMonoMessage("OnPhotonPlayerConnected", p);
		return p;
	}

	public static void RemoveRemotePlayer(PhotonPlayer p) {
		if (p.IsLocal || !players.Remove(p)) return;
		SendMonoMessage("OnPhotonPlayerDisconnected", p);
		if (masterClient == p) {
			masterClient = players[0];
			SendMonoMessage("OnMasterClientSwitched", masterClient);
		}
	}

	public static void DropConnection() {
		foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
			if (v.owner == player) UnityEngine.Object.Destroy(v.gameObject);
		Clear();
		connected = false;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	public static int GetPing() { return 0; }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) {
		return Instantiate(player, prefabName, position, rotation);
	}

	// Also a stand-in hook: a remote player's PhotonNetwork.Instantiate arriving here.
	public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) {
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null || room == null) {
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + (room == null ? ". Client should be in a room." : ". Not found in Resources."));
			return null;
		}
		// The ids are set on the prefab's views while it is cloned, so the clone's Awake sees them.
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		foreach (PhotonView v in views) {
			v.viewID = owner.ID * 1000 + ++lastViewId;
			v.owner = owner;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views) {
			v.viewID = 0;
			v.owner = null;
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
