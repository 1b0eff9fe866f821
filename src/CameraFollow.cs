// Keeps the main camera at a fixed offset from the local player, plus any shake.
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Vector3 offset = new Vector3(0f, 12f, -8f);

	private Transform target;
	private CameraShakeEffect shake;

	public void InitCamera(Transform target) {
		this.target = target;
		shake = GetComponent<CameraShakeEffect>();
		LateUpdate();
	}

	void LateUpdate() {
		if (target == null) {
			return;
		}
		transform.position = target.position + offset + (shake != null ? shake.shakeOffset : Vector3.zero);
	}
}
