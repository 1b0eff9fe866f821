// Stand-in for UnityEngine.UI.VertexHelper (UGUI): the vertex and index lists of a UI mesh.
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class VertexHelper {
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();
		public int currentVertCount { get { return verts.Count; } }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
		public void AddVert(UIVertex v) { verts.Add(v); }
		public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
	}
}
