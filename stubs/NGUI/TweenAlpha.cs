// Stand-in for NGUI TweenAlpha: tweens the alpha of the widget on the same GameObject.
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}
}
