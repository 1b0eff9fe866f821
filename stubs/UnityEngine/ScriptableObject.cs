// Stand-in for UnityEngine.ScriptableObject (engine host): data objects created outside any GameObject.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) {
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (string n in new[] { "Awake", "OnEnable" }) {
				var m = Engine.FindMethod(type, n, 0);
				if (m != null) Engine.Call(o, m, null);
			}
			return o;
		}
	}
}
