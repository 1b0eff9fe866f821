// Widens the camera's view while the sniper aim extends, holds it when stopped, and restores it after the shot.
using UnityEngine;

public class CameraStretch : MonoBehaviour {
	public float stretchSpeed = 10f;
	public float maxFieldOfView = 90f;

	private Camera cam;
	private float normalFieldOfView;
	private bool stretched, stretching;

	public void PlayStretch() {
		if (cam == null) {
			cam = GetComponent<Camera>();
		}
		if (!stretched) {
			normalFieldOfView = cam.fieldOfView;
			stretched = true;
		}
		stretching = true;
	}

	public void StopStretch() {
		stretching = false;
	}

	public void RestoreCamera() {
		stretching = false;
		if (stretched) {
			cam.fieldOfView = normalFieldOfView;
			stretched = false;
		}
	}

	void Update() {
		if (stretching) {
			cam.fieldOfView = Mathf.Min(cam.fieldOfView + stretchSpeed * Time.deltaTime, maxFieldOfView);
		}
	}
}
