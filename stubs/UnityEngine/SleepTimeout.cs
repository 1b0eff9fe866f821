// Stand-in for UnityEngine.SleepTimeout (engine host): the screen sleep constants.
namespace UnityEngine {
	public sealed class SleepTimeout {
		public const int NeverSleep = -1, SystemSetting = -2;
	}
}
