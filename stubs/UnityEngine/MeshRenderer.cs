// Stand-in for UnityEngine.MeshRenderer and SkinnedMeshRenderer (engine host): plain renderers.
namespace UnityEngine {
	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }
}
