// Stand-in for UnityEngine.Camera (engine host): no rendering; screen and world points map one to one.
namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f, orthographicSize = 5f, depth;
		public bool orthographic;
		public int cullingMask = -1;

		// First enabled camera on an active object tagged MainCamera, else the first such camera.
		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>()) {
					if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, transform.forward); }
	}
}
