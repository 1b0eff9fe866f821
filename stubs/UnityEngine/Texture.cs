// Stand-in for UnityEngine.Texture and Texture2D (engine host): blank images.
namespace UnityEngine {
	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}
}
