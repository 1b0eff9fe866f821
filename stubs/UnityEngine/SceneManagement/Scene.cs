// Stand-in for UnityEngine.SceneManagement.Scene (engine host): name and build index of the loaded scene.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; private set; }
		public int buildIndex { get; private set; }
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
	}
}
