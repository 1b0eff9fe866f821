// Stand-in for UnityEngine.RaycastHit (engine host): what a raycast hit.
namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
