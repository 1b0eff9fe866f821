// Stand-in for UnityEngine.Texture and Texture2D (engine host): blank images of a size.
namespace UnityEngine {
	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
