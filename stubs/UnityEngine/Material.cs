// Stand-in for UnityEngine.Material (engine host): a shader and named properties.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			props = new Dictionary<string, object>(source.props);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string name) { return props.ContainsKey(name); }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color c ? c : Color.white; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? v as Texture : null; }
	}
}
