// Stand-in for Photon PUN's PhotonView: network id and owner; RPCs to this client run the [PunRPC] methods locally, streams go through OnPhotonSerializeView.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour {
	public int viewID;
	public PhotonPlayer owner;
	public object[] instantiationData;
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
			if (m != null) m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, new object[] { stream, info }, null);
		}
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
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
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player, Time.time, this);
		bool found = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) found |= CallRpc(mb, methodName, args ?? new object[0], info);
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes these arguments.");
	}

	static bool CallRpc(MonoBehaviour mb, string methodName, object[] args, PhotonMessageInfo info) {
		for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
				object[] call = Bind(m.GetParameters(), args, info);
				if (call == null) continue;
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, call, null);
				return true;
			}
		}
		return false;
	}

	// Missing trailing arguments take the parameters' defaults; a last PhotonMessageInfo parameter gets the info.
	static object[] Bind(ParameterInfo[] ps, object[] args, PhotonMessageInfo info) {
		int n = ps.Length;
		bool withInfo = n > 0 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo);
		if (withInfo) n--;
		if (args.Length > n) return null;
		object[] r = new object[ps.Length];
		for (int i = 0; i < n; i++) {
			Type pt = ps[i].ParameterType;
			if (i >= args.Length) {
				if (!ps[i].HasDefaultValue) return null;
				r[i] = ps[i].DefaultValue;
			} else if (args[i] == null || pt.IsInstanceOfType(args[i])) {
				r[i] = args[i];
			} else if (args[i] is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && !pt.IsEnum) {
				r[i] = Convert.ChangeType(args[i], pt);
			} else {
				return null;
			}
		}
		if (withInfo) r[n] = info;
		return r;
	}
}
