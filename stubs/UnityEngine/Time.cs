// Stand-in for UnityEngine.Time (engine host): simulated clock advanced by Engine.Step.
namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		internal static float levelLoadTime;

		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			// Here deltaTime has no cap, while Unity limits it by Time.maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() {
			time = deltaTime = unscaledDeltaTime = levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
