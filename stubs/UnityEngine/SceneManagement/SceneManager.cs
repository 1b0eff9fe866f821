// Stand-in for UnityEngine.SceneManagement.SceneManager (engine host): scenes are host-registered builders.
namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			var op = new AsyncOperation { scene = sceneName };
			if (Engine.scenes.ContainsKey(sceneName)) Engine.loads.Add(op);
			else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return op;
		}
		public static Scene GetActiveScene() { return Engine.activeScene; }
	}
}
