// A pooled muzzle flash: shown by the actor when a gun fires, it turns itself off so SkillCacheManager can reuse it.
using UnityEngine;

public class MuzzleEffect : MonoBehaviour {
	public float duration = 0.2f;

	private float remaining;

	public void PlayerMuzzleEffect() {
		remaining = duration;
	}

	void Update() {
		remaining -= Time.deltaTime;
		if (remaining <= 0f) {
			gameObject.SetActive(false);
		}
	}
}
