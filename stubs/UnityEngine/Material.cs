// Stand-in for UnityEngine.Material (engine host): a shader, a colour and a main texture.
namespace UnityEngine {
	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}
}
