// A thrown grenade: flies an arc from where it starts to the thrower's aim point, then blows up there.
using UnityEngine;

public class ParabolaBullet : MonoBehaviour {
	public float height = 3f;

	private Role role;
	private int skillID;
	private Vector3 startPos, endPos;
	private float duration, elapsed;

	public void InitData(Role role, int skillID) {
		this.role = role;
		this.skillID = skillID;
		startPos = transform.position;
		endPos = role.roleData.scopePosition;
		float speed = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID).speed;
		duration = speed > 0 ? Vector3.Distance(startPos, endPos) / speed : 0f;
		elapsed = 0f;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		Vector3 pos = Vector3.Lerp(startPos, endPos, t);
		pos.y += 4f * height * t * (1f - t);
		transform.position = pos;
		if (t >= 1f) {
			Singleton<SkillManager>.Instance.PlayEffectGrenade(role, skillID);
			Destroy(gameObject);
			enabled = false;
		}
	}
}
