// Stand-in for UnityEngine.BoxCollider (engine host): a box of a centre and size, kept axis-aligned.
namespace UnityEngine {
	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds Shape() { return Box(center, size); }
	}
}
