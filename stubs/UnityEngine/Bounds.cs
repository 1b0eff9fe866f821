// Stand-in for UnityEngine.Bounds (engine host): axis-aligned box.
using System;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 p) {
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public bool Intersects(Bounds o) {
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		public bool IntersectRay(Ray ray, out float distance) {
			Vector3 a = min, b = max, o = ray.origin, dir = ray.direction;
			double t0 = double.NegativeInfinity, t1 = double.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-8) {
					if (o[i] < a[i] || o[i] > b[i]) return false;
					continue;
				}
				double u = (a[i] - o[i]) / dir[i], v = (b[i] - o[i]) / dir[i];
				if (u > v) { double s = u; u = v; v = s; }
				t0 = Math.Max(t0, u); t1 = Math.Min(t1, v);
				if (t0 > t1) return false;
			}
			if (t1 < 0) return false;
			distance = (float)Math.Max(t0, 0);
			return true;
		}
	}
}
