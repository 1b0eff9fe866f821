// Stand-in for EnhancedScroller's EnhancedScroller: a vertical list filled from its delegate, recycling cell views.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller {
	public class EnhancedScroller : MonoBehaviour {
		public IEnhancedScrollerDelegate Delegate { get; set; }
		Transform container;
		readonly List<EnhancedScrollerCellView> active = new List<EnhancedScrollerCellView>();
		readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();

		Transform Container {
			get {
				if (container == null) {
					container = new GameObject("Container").transform;
					container.parent = transform;
					container.localPosition = Vector3.zero;
					container.localScale = Vector3.one;
				}
				return container;
			}
		}

		public void ReloadData() {
			foreach (EnhancedScrollerCellView v in active) {
				if (v == null) continue;
				v.gameObject.SetActive(false);
				recycled.Add(v);
			}
			active.Clear();
			if (Delegate == null) return;
			int count = Delegate.GetNumberOfCells(this);
			float y = 0f;
			// Every cell from 0 to count is built and stacked downward by its size, with no
			// scrolling or culling. EnhancedScroller instead builds only the cells in view.
			for (int i = 0; i < count; i++) {
				EnhancedScrollerCellView v = Delegate.GetCellView(this, i, i);
				v.dataIndex = i;
				v.transform.localPosition = new Vector3(0f, 0f - y, 0f);
				v.gameObject.SetActive(true);
				active.Add(v);
				y += Delegate.GetCellViewSize(this, i);
			}
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab) {
			recycled.RemoveAll(r => r == null);
			int i = recycled.FindIndex(r => r.cellIdentifier == cellPrefab.cellIdentifier);
			if (i >= 0) {
				EnhancedScrollerCellView r = recycled[i];
				recycled.RemoveAt(i);
				return r;
			}
			GameObject go = Object.Instantiate(cellPrefab.gameObject) as GameObject;
			EnhancedScrollerCellView v = go.GetComponent<EnhancedScrollerCellView>();
			Transform t = go.transform;
			t.parent = Container;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			return v;
		}
	}
}
