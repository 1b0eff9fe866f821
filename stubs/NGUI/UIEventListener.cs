// Stand-in for NGUI UIEventListener: per-GameObject click callback, fired by the OnClick event.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() {
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go) {
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}
