// Stand-in for UnityEngine.BoxCollider, SphereCollider, CapsuleCollider (engine host): all treated as axis-aligned boxes.
namespace UnityEngine {
	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds Shape() { return Box(center, size); }
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Bounds Shape() { return Box(center, Vector3.one * (radius * 2f)); }
	}

	public class CapsuleCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds Shape() {
			Vector3 s = Vector3.one * (radius * 2f);
			s[direction] = Mathf.Max(height, radius * 2f);
			return Box(center, s);
		}
	}
}
