// Stand-in for UnityEngine.UI.Button (UGUI): onClick event for the host's clicks.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Button : UIBehaviour {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
