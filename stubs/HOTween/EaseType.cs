// Stand-in for HOTween's Holoville.HOTween.EaseType: easing curves.
namespace Holoville.HOTween {
	public enum EaseType {
		Linear
	}
}
