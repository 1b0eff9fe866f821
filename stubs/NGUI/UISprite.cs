// Stand-in for NGUI UISprite: an atlas sprite widget with a fill amount.
using UnityEngine;

public class UISprite : UIWidget {
	public string spriteName;
	float mFill = 1f;

	public float fillAmount {
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}
}
