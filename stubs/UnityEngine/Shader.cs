// Stand-in for UnityEngine.Shader (engine host): a named shader, one instance per name.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		static Dictionary<string, Shader> all = new Dictionary<string, Shader>();
		public static Shader Find(string name) {
			Shader s;
			if (!all.TryGetValue(name, out s)) all[name] = s = new Shader { name = name };
			return s;
		}
	}
}
