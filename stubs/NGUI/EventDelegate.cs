// Stand-in for NGUI EventDelegate: a callback set in the inspector (target + method name).
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute() {
		if (target != null && !string.IsNullOrEmpty(methodName)) {
			MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (m != null) m.Invoke(target, null);
		}
	}
}
