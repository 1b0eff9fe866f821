// Stand-in for UnityEngine.Renderer (engine host): holds materials; `materials` gives this renderer's own copies.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Renderer : Component {
		static ConditionalWeakTable<Renderer, Material[]> own = new ConditionalWeakTable<Renderer, Material[]>();
		public bool enabled = true;
		Material[] shared;

		public Material[] sharedMaterials {
			get { return shared ?? (shared = new[] { new Material(Shader.Find("Standard")) }); }
			set { shared = value; own.Remove(this); }
		}
		public Material sharedMaterial {
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}
		public Material[] materials {
			get { return own.GetValue(this, r => Array.ConvertAll(r.sharedMaterials, m => m == null ? null : new Material(m))); }
			set { shared = value; own.AddOrUpdate(this, value); }
		}
		public Material material {
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { materials = new[] { value }; }
		}
	}
}
