// Counts rendered frames and publishes the rate once a second.
using UnityEngine;

public class FpsCounter : MonoBehaviour {
	public float fps;

	private int frames;
	private float elapsed;

	void Update() {
		frames++;
		elapsed += Time.unscaledDeltaTime;
		if (elapsed >= 1f) {
			fps = frames / elapsed;
			frames = 0;
			elapsed = 0f;
		}
	}
}
