// Stand-in for UnityEngine.UI.InputField (UGUI): an editable text value.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class InputField : UIBehaviour {
		public string text = "";
	}
}
