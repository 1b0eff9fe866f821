// Stand-in for UnityEngine.Events.UnityEvent/UnityAction (UGUI): a list of listeners invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() {
			foreach (UnityAction a in calls.ToArray()) a();
		}
	}
}
