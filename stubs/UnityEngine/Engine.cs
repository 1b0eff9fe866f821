// Engine host driver (stand-in for Unity's player loop): frames, lifecycle dispatch, scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static Scene activeScene = new Scene("");
		static string pendingScene;
		static bool inFrame;

		static string assetsRoot;
		public static string AssetsRoot {
			get {
				if (assetsRoot != null) return assetsRoot;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return assetsRoot = Path.Combine(d.FullName, "Assets");
				return assetsRoot = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
			}
			set { assetsRoot = value; }
		}

		public static void RegisterScene(string name, Action builder) {
			scenes[name] = builder;
		}
		public static void RegisterPrefab(string resourcePath, GameObject prefab) {
			prefab.transform.SetParent(null, false);
			prefab.stored = true;
			foreach (var b in prefab.GetComponentsInChildren<Behaviour>(true)) b.onEnabled = false;
			foreach (var m in prefab.GetComponentsInChildren<MonoBehaviour>(true)) StopAll(m);
			prefabs[resourcePath] = prefab;
		}
		public static void RegisterAsset(string resourcePath, Object asset) { prefabs[resourcePath] = asset; }

		public static void Step(float dt = 1 / 30f) {
			inFrame = true;
			try {
				Time.Advance(dt);
				Each(null);
				// FixedUpdate runs exactly once per Step, with physics right after it, rather than
				// on Unity's fixed timestep, which can run it zero or several times in a frame.
				Each("FixedUpdate");
				Physics.Step();
				Each("Update");
				RunRoutines();
				foreach (var i in invokes.ToArray()) {
					if (i.owner.destroyed) { invokes.Remove(i); continue; }
					if (Time.time < i.at || !invokes.Contains(i)) continue;
					invokes.Remove(i);
					var m = FindMethod(i.owner.GetType(), i.method, 0);
					if (m != null) Call(i.owner, m, null);
					else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
				Each("LateUpdate");
				foreach (var op in loads.ToArray()) {
					// Progress is faked at 0.3 per Step and capped at 0.9; with activation allowed
					// it reaches 0.9 on the third Step (0.3, 0.6, 0.9), and the scene loads at the
					// end of that Step.
					op.progress = Math.Min(0.9f, op.progress + 0.3f);
					if (op.progress >= 0.9f && op.allowSceneActivation && pendingScene == null) pendingScene = op.scene;
				}
				// OnGUI gets one call per Step, whereas Unity calls it several times a frame, once
				// per GUI event.
				Each("OnGUI");
				foreach (var p in pendingDestroy.ToArray())
					if (Time.time >= p.Value) { pendingDestroy.Remove(p); p.Key.DestroyNow(); }
				Input.EndFrame();
			} finally { inFrame = false; }
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				DoLoad(s);
			}
		}

		static void Each(string message) {
			foreach (var b in behaviours.ToArray()) {
				if (!b.onEnabled || b.destroyed) continue;
				if (!b.started) b.RunStart();
				if (message != null && b.onEnabled && !b.destroyed) b.Message(message);
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c) {
			c.frame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			object w = c.routine.Current;
			if (w is WaitForSeconds s) c.until = Time.time + s.seconds;
			else if (w is IEnumerator e && !(w is CustomYieldInstruction)) w = StartRoutine(c.owner, e);
			c.wait = w;
		}
		static void RunRoutines() {
			foreach (var c in routines.ToArray()) {
				if (c.done || c.frame == Time.frameCount) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				object w = c.wait;
				bool ready = w is WaitForSeconds ? Time.time >= c.until
					: w is CustomYieldInstruction y ? !y.keepWaiting
					: w is Coroutine n ? n.done
					: w is AsyncOperation a ? a.isDone : true;
				if (ready) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}
		internal static void StopAll(Behaviour b) {
			foreach (var c in routines) if (c.owner == (object)b) c.done = true;
			invokes.RemoveAll(i => i.owner == (object)b);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int argc) {
			string key = type.FullName + "." + name + "/" + argc;
			if (methods.TryGetValue(key, out var found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
			return methods[key] = found;
		}
		internal static object Call(object target, MethodInfo m, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static void LoadScene(string name) {
			if (!scenes.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (inFrame) pendingScene = name; else DoLoad(name);
		}
		static void DoLoad(string name) {
			foreach (var go in objects.ToArray()) if (go.transform.parent == null && !go.keep && !go.stored) go.DestroyNow();
			activeScene = new Scene(name);
			Time.levelLoadTime = Time.time;
			scenes[name]();
			foreach (var op in loads.ToArray()) if (op.scene == name && op.allowSceneActivation) { op.progress = 1f; op.isDone = true; loads.Remove(op); }
		}

		public static void Reset() {
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
			objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			scenes.Clear(); prefabs.Clear(); loads.Clear(); methods.Clear();
			activeScene = new Scene("");
			pendingScene = null;
			Time.Reset();
			PlayerPrefs.DeleteAll();
			Input.Reset();
			Application.Reset();
		}
	}
}
