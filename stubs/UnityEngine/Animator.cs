// Stand-in for UnityEngine.Animator (engine host): integer parameters; a host-set table sends the clips' animation events for "state".
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		// Events sent for each value of the watched integer parameter: (seconds after the change, message name).
		public static Dictionary<int, List<(float delay, string message)>> DefaultEvents = new Dictionary<int, List<(float delay, string message)>>();
		Dictionary<int, List<(float delay, string message)>> events;
		public Dictionary<int, List<(float delay, string message)>> Events { get { return events ?? (events = new Dictionary<int, List<(float delay, string message)>>()); } }
		Dictionary<string, int> values = new Dictionary<string, int>();
		List<(float delay, string message)> pending;
		int next, version;
		float elapsed;

		public void SetInteger(string name, int value) {
			int old;
			if (values.TryGetValue(name, out old) && old == value) return;
			values[name] = value;
			if (name != "state") return;
			version++;
			elapsed = 0f;
			next = 0;
			if (!Events.TryGetValue(value, out pending) && !DefaultEvents.TryGetValue(value, out pending)) pending = null;
			if (pending != null) pending.Sort((x, y) => x.delay.CompareTo(y.delay));
		}

		void Update() {
			if (pending == null) return;
			elapsed += Time.deltaTime;
			int v = version;
			while (pending != null && next < pending.Count && pending[next].delay <= elapsed) {
				string m = pending[next++].message;
				gameObject.SendMessage(m, SendMessageOptions.DontRequireReceiver);
				if (v != version || this == null) return;
			}
		}
	}
}
