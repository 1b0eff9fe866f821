// Stand-in for UnityEngine.UI.Graphic (UGUI): coloured mesh rebuilt on change and passed through the mesh effects.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		Color m_Color = Color.white;
		// The last built mesh (the engine would upload it to the canvas).
		public VertexHelper vertices { get; private set; }

		public virtual Color color {
			get { return m_Color; }
			set { m_Color = value; SetVerticesDirty(); }
		}

		protected virtual void OnEnable() { SetVerticesDirty(); }

		public virtual void SetVerticesDirty() {
			if (!IsActive()) return;
			VertexHelper vh = new VertexHelper();
			OnPopulateMesh(vh);
			foreach (BaseMeshEffect e in GetComponents<BaseMeshEffect>())
				if (e.enabled) e.ModifyMesh(vh);
			vertices = vh;
		}

		protected virtual void OnPopulateMesh(VertexHelper vh) { }
	}
}
