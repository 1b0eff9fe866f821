// Stand-in for UnityEngine.Input (engine host): the touches and mouse state the host sets between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly List<Touch> list = new List<Touch>();
		static readonly bool[] buttons = new bool[3], previous = new bool[3];
		public static Vector3 mousePosition;
		public static int touchCount { get { return list.Count; } }
		public static Touch GetTouch(int index) { return list[index]; }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !previous[button]; }

		public static void SetTouch(Touch touch) {
			int i = list.FindIndex(t => t.fingerId == touch.fingerId);
			if (i < 0) list.Add(touch); else list[i] = touch;
		}
		public static void ClearTouches() { list.Clear(); }
		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
		internal static void EndFrame() { buttons.CopyTo(previous, 0); }
		internal static void Reset() { list.Clear(); Array.Clear(buttons); Array.Clear(previous); mousePosition = Vector3.zero; }
	}
}
