// Stand-in for UnityEngine.UI.Text (UGUI): a text graphic, one quad per character.
namespace UnityEngine.UI {
	public class Text : MaskableGraphic {
		string m_Text = "";
		int m_FontSize = 14;

		public virtual string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; SetVerticesDirty(); }
		}

		protected override void OnPopulateMesh(VertexHelper vh) {
			// Every character here, spaces included, becomes a fixed quad half the font size wide
			// and one font size tall, unlike Unity, which sizes glyphs from the font.
			float w = m_FontSize * 0.5f, h = m_FontSize, x = 0f, y = 0f;
			UIVertex v = new UIVertex();
			v.color = color;
			foreach (char c in m_Text) {
				if (c == '\n') { x = 0f; y -= h; continue; }
				int n = vh.currentVertCount;
				for (int k = 0; k < 4; k++) {
					v.uv0 = new Vector2(k == 2 || k == 3 ? 1 : 0, k == 1 || k == 2 ? 1 : 0);
					v.position = new Vector3(x + v.uv0.x * w, y - h + v.uv0.y * h, 0f);
					vh.AddVert(v);
				}
				vh.AddTriangle(n, n + 1, n + 2);
				vh.AddTriangle(n + 2, n + 3, n);
				x += w;
			}
		}
	}
}
