// Stand-in for UnityEngine.Physics (engine host): raycasts against collider boxes and per-frame trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Physics {
		struct Pair : IEquatable<Pair> {
			public Collider a, b;
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
		static HashSet<Pair> touching = new HashSet<Pair>();

		static List<Collider> Live() {
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.Live) l.Add(c);
			return l;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
		}

		// Nearest box hit along the ray; a box holding the origin is not hit, as in the engine.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (Collider c in Live()) {
				Bounds b = c.Shape();
				float d;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > best) continue;
				best = d;
				hit = true;
				// Only the collider is set in the hit, so point, normal and distance stay at their
				// defaults, while Unity fills them in.
				hitInfo = new RaycastHit { collider = c };
			}
			return hit;
		}

		// Called by the engine each frame after FixedUpdate: trigger enter/stay/exit for overlapping boxes.
		internal static void Step() {
			List<Collider> live = Live();
			Bounds[] box = new Bounds[live.Count];
			for (int i = 0; i < box.Length; i++) box[i] = live[i].Shape();
			HashSet<Pair> now = new HashSet<Pair>();
			for (int i = 0; i < box.Length; i++) {
				for (int j = i + 1; j < box.Length; j++) {
					Collider a = live[i], b = live[j];
					// Here no Rigidbody is needed for a trigger pair, while Unity sends trigger
					// messages only when at least one of the two colliders has a Rigidbody.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && box[i].Intersects(box[j])) now.Add(new Pair { a = a, b = b });
				}
			}
			HashSet<Pair> before = touching;
			touching = now;
			foreach (Pair p in before) if (!now.Contains(p)) Both(p, "OnTriggerExit");
			foreach (Pair p in now) Both(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
		}

		static void Both(Pair p, string message) {
			if (p.a != null && p.b != null) {
				Send(p.a.gameObject, message, p.b);
				Send(p.b.gameObject, message, p.a);
			} else if (p.a != null) {
				Send(p.a.gameObject, message, p.b);
			} else if (p.b != null) {
				Send(p.b.gameObject, message, p.a);
			}
		}

		static void Send(GameObject go, string message, Collider other) { go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver); }
	}
}
