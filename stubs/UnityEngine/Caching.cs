// Stand-in for UnityEngine.Caching (engine host): there is no asset cache, cleaning only logs.
namespace UnityEngine {
	public static class Caching {
		public static bool ClearCache() { Debug.Log("[Caching] ClearCache"); return true; }
	}
}
