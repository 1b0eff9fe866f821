// Stand-in for UnityEngine.CharacterController (engine host): a box collider that moves freely, always grounded.
namespace UnityEngine {
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get { return true; } }
		internal override Bounds Shape() { return Box(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		public bool SimpleMove(Vector3 speed) {
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return true;
		}
		public CollisionFlags Move(Vector3 motion) {
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.Below;
		}
	}
}
