// Hands each server message, on the main thread, to the observers of its command.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageCenter : Singleton<MessageCenter> {
	private readonly Dictionary<int, Callback_NetMessage_Handle> observers = new Dictionary<int, Callback_NetMessage_Handle>();

	public void addObserver(int command, Callback_NetMessage_Handle handler) {
		Callback_NetMessage_Handle h;
		observers.TryGetValue(command, out h);
		observers[command] = h + handler;
	}

	public void removeObserver(int command, Callback_NetMessage_Handle handler) {
		Callback_NetMessage_Handle h;
		if (observers.TryGetValue(command, out h)) {
			observers[command] = h - handler;
		}
	}

	void Update() {
		int command;
		byte[] data;
		while (SocketManager.Instance.TryGetMessage(out command, out data)) {
			Callback_NetMessage_Handle h;
			if (!observers.TryGetValue(command, out h) || h == null) {
				Debug.LogWarning("[MessageCenter] no observer for command " + command);
				continue;
			}
			// each observer on its own, so one that throws does not keep the message from the rest
			foreach (Callback_NetMessage_Handle one in h.GetInvocationList()) {
				try {
					one(data);
				} catch (Exception e) {
					Debug.LogError("[MessageCenter] command " + command + ": " + e);
				}
			}
		}
	}
}
