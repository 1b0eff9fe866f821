// Stand-in for UnityEngine.Animator (engine host): parameter store; a host-set table sends the clips' animation events.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		// Events sent for each value of the watched integer parameter: (seconds after the change, message name).
		public static Dictionary<int, List<(float delay, string message)>> DefaultEvents = new Dictionary<int, List<(float delay, string message)>>();
		// Left null in a fresh clone, so clones share the original's table.
		Dictionary<int, List<(float delay, string message)>> events;
		public Dictionary<int, List<(float delay, string message)>> Events { get { return events ?? (events = new Dictionary<int, List<(float delay, string message)>>()); } }
		public string eventParameter = "state";
		public float speed = 1f;
		Dictionary<string, object> values = new Dictionary<string, object>();
		List<(float delay, string message)> pending;
		int next, version;
		float elapsed;

		public void SetInteger(string name, int value) {
			object old;
			bool changed = !values.TryGetValue(name, out old) || !(old is int) || (int)old != value;
			values[name] = value;
			if (!changed || name != eventParameter) return;
			version++;
			elapsed = 0f;
			next = 0;
			if (!Events.TryGetValue(value, out pending) && !DefaultEvents.TryGetValue(value, out pending)) pending = null;
			if (pending != null) pending.Sort((x, y) => x.delay.CompareTo(y.delay));
		}
		public int GetInteger(string name) { object v; return values.TryGetValue(name, out v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetBool(string name, bool value) { values[name] = value; }
		public bool GetBool(string name) { object v; return values.TryGetValue(name, out v) && v is bool b && b; }
		public void SetTrigger(string name) { values[name] = true; }
		public void ResetTrigger(string name) { values.Remove(name); }

		void Update() {
			if (pending == null) return;
			elapsed += Time.deltaTime * speed;
			int v = version;
			while (pending != null && next < pending.Count && pending[next].delay <= elapsed) {
				string m = pending[next++].message;
				gameObject.SendMessage(m, SendMessageOptions.DontRequireReceiver);
				if (v != version || this == null) return;
			}
		}
	}
}
