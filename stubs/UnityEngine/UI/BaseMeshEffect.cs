// Stand-in for UnityEngine.UI.BaseMeshEffect (UGUI): changes the mesh of the Graphic on its GameObject.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public abstract class BaseMeshEffect : UIBehaviour {
		public Graphic graphic { get { return GetComponent<Graphic>(); } }

		protected virtual void OnEnable() { Dirty(); }
		protected virtual void OnDisable() { Dirty(); }

		void Dirty() {
			Graphic g = graphic;
			if (g != null) g.SetVerticesDirty();
		}

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
