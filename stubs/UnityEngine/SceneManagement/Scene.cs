// Stand-in for UnityEngine.SceneManagement.Scene (engine host): name of the loaded scene.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; private set; }
		internal Scene(string name) { this.name = name; }
	}
}
