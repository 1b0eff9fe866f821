// Stand-in for Photon PUN's PhotonView: network id and owner; RPCs to this client run the [PunRPC] methods locally, streams go through OnPhotonSerializeView.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour {
	public int viewID;
	public PhotonPlayer owner;
	public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner.IsLocal; } }
	float sendTime;

	// Ten times a second the owner writes its views for the others (PUN sends nothing while alone); none receive here.
	void Update() {
		sendTime += Time.deltaTime;
		if (sendTime < 0.1f) return;
		sendTime = 0f;
		if (isMine && PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount > 1) SerializeView(new PhotonStream(true, null), new PhotonMessageInfo(PhotonNetwork.player, Time.time, this));
	}

	public void DeserializeView(PhotonStream stream, PhotonMessageInfo info) { SerializeView(stream, info); }

	public void SerializeView(PhotonStream stream, PhotonMessageInfo info) {
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) {
			MethodInfo m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Every component with OnPhotonSerializeView is called here, while PUN calls only the
			// components in the view's observed list.
			if (m != null) m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, new object[] { stream, info }, null);
		}
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		// Any target that includes this client runs the method at once, and buffered calls are not
		// stored for later joiners; PUN itself runs via-server targets only when the server relays
		// them back.
		if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered && (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient)) Execute(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) {
		if (targetPlayer != null && targetPlayer.IsLocal) Execute(methodName, parameters);
	}

	void Execute(string methodName, object[] args) {
		if (PhotonNetwork.room == null) {
			Debug.LogError("RPC " + methodName + " not sent: the client is not in a room.");
			return;
		}
		bool found = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) found |= CallRpc(mb, methodName, args ?? new object[0]);
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes these arguments.");
	}

	static bool CallRpc(MonoBehaviour mb, string methodName, object[] args) {
		for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
				object[] call = Bind(m.GetParameters(), args);
				if (call == null) continue;
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, call, null);
				return true;
			}
		}
		return false;
	}

	// Missing trailing arguments take the parameters' defaults.
	static object[] Bind(ParameterInfo[] ps, object[] args) {
		if (args.Length > ps.Length) return null;
		object[] r = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) {
			if (i >= args.Length) {
				if (!ps[i].HasDefaultValue) return null;
				r[i] = ps[i].DefaultValue;
			} else if (args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i])) {
				r[i] = args[i];
			} else {
				return null;
			}
		}
		return r;
	}
}
