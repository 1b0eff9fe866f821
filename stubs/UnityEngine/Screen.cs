// Stand-in for UnityEngine.Screen (engine host): a fixed landscape phone screen, settable by the host.
namespace UnityEngine {
	public static class Screen {
		public static int width = 1280, height = 720, sleepTimeout = SleepTimeout.SystemSetting;
	}
}
