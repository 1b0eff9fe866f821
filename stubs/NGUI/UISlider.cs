// Stand-in for NGUI UISlider: a 0..1 value.
using UnityEngine;

public class UISlider : MonoBehaviour {
	float mValue;

	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
