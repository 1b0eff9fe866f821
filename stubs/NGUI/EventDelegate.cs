// Stand-in for NGUI EventDelegate: a callback set in the inspector (target + method) or in code.
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate {
	public delegate void Callback();
	public MonoBehaviour target;
	public string methodName;
	Callback mCall;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCall = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute() {
		if (mCall != null) {
			mCall();
		} else if (target != null && !string.IsNullOrEmpty(methodName)) {
			MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (m != null) m.Invoke(target, null);
		}
	}
}
