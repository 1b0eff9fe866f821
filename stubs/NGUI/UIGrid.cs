// Stand-in for NGUI UIGrid: lays active children out in cells, row by row.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update() {
		if (repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition() {
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(cellWidth * x, cellHeight * -y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
	}
}
