// Shakes the camera for a moment (a grenade hit), then tells GameMain it has stopped.
using UnityEngine;

public class CameraShakeEffect : MonoBehaviour {
	public float duration = 0.5f;
	public float amplitude = 0.3f;
	public Callback OnShakeStopCallback;
	// Read by CameraFollow, which adds it to the followed position.
	public Vector3 shakeOffset;

	private float remaining;

	public void StartShakeEffect() {
		remaining = duration;
	}

	void Update() {
		if (remaining <= 0f) {
			return;
		}
		remaining -= Time.deltaTime;
		if (remaining > 0f) {
			shakeOffset = Random.insideUnitSphere * amplitude * (remaining / duration);
			return;
		}
		shakeOffset = Vector3.zero;
		if (OnShakeStopCallback != null) {
			OnShakeStopCallback();
		}
	}
}
