// Stand-in for UnityEngine.Random (engine host): seeded pseudo-random numbers, deterministic when seeded.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();
		static int _seed;
		public static int seed { get { return _seed; } set { InitState(value); } }
		public static void InitState(int s) { _seed = s; rng = new System.Random(s); }
		public static float value { get { return Range(0f, 1f); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next(0, 0x1000001) / (double)0x1000000); }
		public static Vector2 insideUnitCircle {
			get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
		}
		public static Vector3 insideUnitSphere {
			get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
		}
		public static Vector3 onUnitSphere {
			get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1e-6f); return v.normalized; }
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
