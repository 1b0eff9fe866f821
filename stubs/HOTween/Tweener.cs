// Stand-in for HOTween's Holoville.HOTween.Tweener: moves named Vector3 fields/properties of a target to end values over time.
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
	public class Tweener {
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		object[] starts;
		float elapsed;

		internal Tweener(object target, float duration, TweenParms parms) {
			this.target = target;
			this.duration = duration;
			this.parms = parms;
		}

		// Advances by dt; returns true when finished (or the target is gone).
		internal bool Step(float dt) {
			Object uo = target as Object;
			if (target == null || (uo is Object && uo == null)) return true;
			int n = parms.props.Count;
			if (starts == null) {
				starts = new object[n];
				for (int i = 0; i < n; i++) starts[i] = Access(parms.props[i].Key, null);
			}
			elapsed += dt;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			for (int i = 0; i < n; i++) Access(parms.props[i].Key, Lerp(starts[i], parms.props[i].Value, t));
			if (t < 1f) return false;
			if (parms.onComplete != null) parms.onComplete();
			return true;
		}

		object Access(string name, object value) {
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = target.GetType().GetProperty(name, f);
			if (p != null) {
				if (value == null) return p.GetValue(target);
				p.SetValue(target, value);
			} else {
				FieldInfo fi = target.GetType().GetField(name, f);
				if (value == null) return fi.GetValue(target);
				fi.SetValue(target, value);
			}
			return null;
		}

		static object Lerp(object a, object b, float t) {
			// Only Vector3 values move gradually; any other type keeps its start value and jumps
			// to the end value at the finish, while HOTween also tweens floats, colours and other
			// types.
			if (a is Vector3) return Vector3.Lerp((Vector3)a, (Vector3)b, t);
			return t < 1f ? a : b;
		}
	}
}
