// Stand-in for UnityEngine.Renderer (engine host): shared materials; `materials` gives this renderer's own copies.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Renderer : Component {
		static ConditionalWeakTable<Renderer, Material[]> own = new ConditionalWeakTable<Renderer, Material[]>();
		Material[] shared = { new Material(Shader.Find("Standard")) };

		public Material[] materials {
			get { return own.GetValue(this, r => Array.ConvertAll(r.shared, m => m == null ? null : new Material(m))); }
		}
	}
}
