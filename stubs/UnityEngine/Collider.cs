// Stand-in for UnityEngine.Collider (engine host): base collider, an axis-aligned box around the transform.
using System;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Bounds Shape() { return Box(Vector3.zero, Vector3.one); }
		internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }
		// World box of a local box (center, size) after the transform's scale and rotation.
		internal Bounds Box(Vector3 center, Vector3 size) {
			Transform t = transform;
			Vector3 s = Vector3.one;
			for (Transform p = t; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
			Quaternion r = t.rotation;
			Vector3 e = Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) * 0.5f;
			Vector3 a = r * new Vector3(e.x, 0, 0), b = r * new Vector3(0, e.y, 0), c = r * new Vector3(0, 0, e.z);
			Vector3 ext = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
			return new Bounds(t.position + r * Vector3.Scale(center, s), ext * 2f);
		}
	}
}
