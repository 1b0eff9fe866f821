// Stand-in for UnityEngine.Resources (engine host): host-registered prefabs, else text files (or blank audio clips) under Assets/Resources.
using System;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) {
			if (Engine.prefabs.TryGetValue(path, out var o)) {
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				return o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
			}
			bool audio = systemTypeInstance == typeof(AudioClip);
			if (!audio && !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(Engine.AssetsRoot, "Resources", path), dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
					return audio ? AudioClip.Create(Path.GetFileName(full), 0, 1, 44100, false) : new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(full) };
			return null;
		}
	}
}
