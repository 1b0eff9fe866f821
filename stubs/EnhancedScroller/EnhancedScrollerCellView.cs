// Stand-in for EnhancedScroller's EnhancedScrollerCellView: base of a recyclable list cell.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller {
	public class EnhancedScrollerCellView : MonoBehaviour {
		public string cellIdentifier;
		public int dataIndex;
	}
}
