// Stand-in for Photon PUN's PhotonStream: values written with SendNext are read back in order with ReceiveNext.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream {
	readonly List<object> data;
	int readIndex;
	public bool isWriting { get; private set; }

	public PhotonStream(bool write, object[] incomingData) {
		isWriting = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public void SendNext(object obj) {
		if (!isWriting) {
			Debug.LogError("Error: you cannot write/send to a stream that is in \"reading\" mode!");
			return;
		}
		data.Add(obj);
	}

	public object ReceiveNext() {
		if (isWriting) {
			Debug.LogError("Error: you cannot read this stream that you are writing!");
			return null;
		}
		return data[readIndex++];
	}

	public object[] ToArray() { return data.ToArray(); }
}
