// Stand-in for NGUI UITweener: plays a tween over frames (Time.deltaTime) while enabled, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float tweenFactor;
	bool mForward = true;
	bool mStarted;
	float mWait;

	public void Play(bool forward = true) {
		mForward = forward;
		enabled = true;
	}

	public void ResetToBeginning() {
		mStarted = false;
		tweenFactor = mForward ? 0f : 1f;
		OnUpdate(tweenFactor);
	}

	void Update() {
		float dt = Time.deltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; return; }
		float step = duration > 0f ? dt / duration : 1f;
		// Only linear, play-once tweening is done here; NGUI also applies its animation curve,
		// method and loop or ping-pong style.
		tweenFactor = Mathf.Clamp01(tweenFactor + (mForward ? step : -step));
		OnUpdate(tweenFactor);
		if (tweenFactor == (mForward ? 1f : 0f)) {
			mStarted = false;
			enabled = false;
			foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
		}
	}

	protected abstract void OnUpdate(float factor);
}
