// Stand-in for HOTween's Holoville.HOTween.Core.TweenDelegate: tween callback types.
namespace Holoville.HOTween.Core {
	public class TweenDelegate {
		public delegate void TweenCallback();
	}
}
