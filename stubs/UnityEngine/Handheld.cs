// Stand-in for UnityEngine.Handheld (engine host): movie playback only logs.
namespace UnityEngine {
	public static class Handheld {
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) {
			Debug.Log("[Handheld] PlayFullScreenMovie " + path + " (" + controlMode + ")");
			return true;
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
}
