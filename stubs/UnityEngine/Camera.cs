// Stand-in for UnityEngine.Camera (engine host): no rendering; screen and world points map one to one.
namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		// First enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}
}
