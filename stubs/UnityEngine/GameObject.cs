// Stand-in for UnityEngine.GameObject (engine host): components, activation, lookup and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf0 = true, keep, stored;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		internal GameObject(string name, bool unused) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf0; } }
		public bool activeInHierarchy {
			get { return activeSelf0 && !destroyed && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !stored); }
		}
		public void SetActive(bool value) {
			// Here a destroyed object ignores SetActive, while Unity throws
			// MissingReferenceException when a destroyed GameObject is used.
			if (value == activeSelf0 || destroyed) return;
			activeSelf0 = value;
			Refresh();
		}
		internal void Refresh() {
			bool on = activeInHierarchy;
			foreach (var c in components.ToArray()) {
				if (c is Behaviour b) b.Refresh();
				if (!on && c is MonoBehaviour m) m.StopAllCoroutines();
			}
			foreach (var t in transform.children.ToArray()) t.gameObject.Refresh();
		}
		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b) b.Refresh();
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return Collect(type, false, 0).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) {
			var l = Collect(type, includeInactive, 1);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, includeInactive, 1).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
		List<Component> Collect(Type type, bool inactive, int depth, List<Component> r = null) {
			r = r ?? new List<Component>();
			if (depth > 0 && !inactive && !activeInHierarchy) return r;
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
			if (depth > 0) foreach (var t in transform.children) t.gameObject.Collect(type, inactive, depth + 1, r);
			return r;
		}

		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			foreach (var go in Engine.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 || (i == 0 && parts[0] == "" && t == null)) return go;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value) {
			bool any = false;
			if (activeInHierarchy) foreach (var c in components.ToArray()) if (c is Behaviour b) any |= DeliverTo(b, methodName, value);
			return any;
		}
		bool DeliverTo(Behaviour b, string methodName, object value) {
			MethodInfo m = Engine.FindMethod(b.GetType(), methodName, 1) ?? Engine.FindMethod(b.GetType(), methodName, 0);
			if (m == null || b.destroyed) return false;
			Engine.Call(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			return true;
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (var t in transform.children.ToArray()) t.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			transform.SetParent(null, false);
			destroyed = transform.destroyed = true;
			Engine.objects.Remove(this);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
