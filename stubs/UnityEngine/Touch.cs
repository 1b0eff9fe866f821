// Stand-in for UnityEngine.Touch (engine host): one finger's state, set by the host through Input.SetTouch.
namespace UnityEngine {
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
