// Stand-in for UnityEngine.CharacterController (engine host): a box collider that moves freely, always grounded.
namespace UnityEngine {
	public class CharacterController : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		internal override Bounds Shape() { return Box(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		public bool SimpleMove(Vector3 speed) {
			transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
			return true;
		}
	}
}
