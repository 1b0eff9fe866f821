// Stand-in for UnityEngine.GUI, GUILayout, GUIStyle, GUISkin, GUILayoutOption (engine host): immediate-mode GUI draws nothing.
namespace UnityEngine {
	public static class GUI {
		public static GUISkin skin = new GUISkin();
	}

	public class GUISkin {
		public GUIStyle button = new GUIStyle(), label = new GUIStyle();
	}

	public class GUIStyle {
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
	}

	public sealed class GUILayoutOption { }

	// Buttons are never pressed: nothing is drawn to press.
	public static class GUILayout {
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}
