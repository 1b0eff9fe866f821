// Stand-in for UnityEngine.Bounds (engine host): axis-aligned box.
using System;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float amount) { extents += Vector3.one * (amount * 0.5f); }
		public bool Contains(Vector3 p) {
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public bool Intersects(Bounds o) {
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
		public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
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
		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}
}
