// Stand-in for UnityEngine.Behaviour (engine host): enabled flag and the reflected lifecycle messages.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Behaviour : Component {
		internal bool enabled0 = true, awoken, onEnabled, started;
		public bool enabled {
			get { return enabled0; }
			set { if (enabled0 != value) { enabled0 = value; Refresh(); } }
		}
		internal void Refresh() {
			if (destroyed || !gameObject.activeInHierarchy) {
				if (onEnabled) { onEnabled = false; Message("OnDisable"); }
				return;
			}
			if (!awoken) {
				awoken = true;
				Engine.behaviours.Add(this);
				Message("Awake");
			}
			if (enabled0 != onEnabled && !destroyed && gameObject.activeInHierarchy) {
				onEnabled = enabled0;
				Message(enabled0 ? "OnEnable" : "OnDisable");
			}
		}
		internal void Teardown() {
			if (onEnabled) { onEnabled = false; Message("OnDisable"); }
			if (awoken) Message("OnDestroy");
			Engine.behaviours.Remove(this);
			Engine.StopAll(this);
		}
		internal void RunStart() {
			started = true;
			if (Message("Start") is IEnumerator e && this is MonoBehaviour m) m.StartCoroutine(e);
		}
		internal object Message(string name) {
			MethodInfo m = Engine.FindMethod(GetType(), name, 0);
			return m == null ? null : Engine.Call(this, m, null);
		}
	}
}
