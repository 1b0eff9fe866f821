// Stand-in for UnityEngine.Object (engine host): Unity's null, Instantiate by deep clone, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal bool destroyed;
		int id = ++nextId;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return id; }
		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original) { return Clone(original, null, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }

		static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				Object c = (Object)original.MemberwiseClone();
				c.id = ++nextId;
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<object, object>();
			GameObject go = CloneTree(src, map);
			foreach (var kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			go.name = src.name + "(Clone)";
			if (parent != null) go.transform.Reparent(parent, false);
			if (place) { go.transform.position = position; go.transform.rotation = rotation; }
			go.Refresh();
			return original is Component ? (Object)map[original] : go;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
			var go = new GameObject(src.name, false);
			go.tag = src.tag; go.activeSelf0 = src.activeSelf0;
			Transform s = src.transform, t = go.transform;
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			map[src] = go; map[s] = t;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				if (n is Behaviour b) b.enabled0 = ((Behaviour)c).enabled0;
				map[c] = n;
			}
			foreach (Transform ch in s.children) CloneTree(ch.gameObject, map).transform.Reparent(t, false);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> Fields(Type t) {
			if (fieldCache.TryGetValue(t, out var list)) return list;
			list = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			return fieldCache[t] = list;
		}

		/// <summary>
		/// This copies every instance field, including private ones that are not serialized and
		/// dictionaries, while Unity's Instantiate copies only serialized fields and leaves the
		/// others at the values the new instance's initializers give.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth) {
			foreach (var f in Fields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), f.GetValue(to), map, depth));
		}

		static object CloneValue(object v, object fresh, Dictionary<object, object> map, int depth) {
			if (v == null || v is string || v.GetType().IsPrimitive || v is Delegate) return v;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			Type t = v.GetType();
			if (t.IsArray) {
				var a = (Array)v;
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), null, map, depth + 1), i);
				return r;
			}
			if (t.IsValueType || depth > 6) return v;
			if (v is IList l && t.GetConstructor(Type.EmptyTypes) != null) {
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in l) r.Add(CloneValue(e, null, map, depth + 1));
				return r;
			}
			if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null) {
				var r = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) r[CloneValue(e.Key, null, map, depth + 1)] = CloneValue(e.Value, null, map, depth + 1);
				return r;
			}
			if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System")) {
				object r = Activator.CreateInstance(t, true);
				CopyFields(v, r, map, depth + 1);
				return r;
			}
			return fresh ?? v;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type) {
			var r = new List<Object>();
			foreach (var go in Engine.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}
	}
}
