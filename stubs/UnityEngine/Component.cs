// Stand-in for UnityEngine.Component (engine host): a part of a GameObject, lookups forwarded to it.
using System;

namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		internal override void DestroyNow() {
			// Destroying a Transform is silently ignored here, while Unity refuses it with a
			// logged error.
			if (destroyed || this is Transform) return;
			if (this is Behaviour b) b.Teardown();
			gameObject.components.Remove(this);
			destroyed = true;
		}
	}
}
