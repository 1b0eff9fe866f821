// Stand-in for HOTween's Holoville.HOTween.EaseType: easing curves; only Linear, the one every tween runs.
namespace Holoville.HOTween {
	public enum EaseType {
		Linear
	}
}
