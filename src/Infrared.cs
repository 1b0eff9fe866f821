// The sniper's red aiming thread on the actor: it stretches forward with the aim up to the skill's reach.
using UnityEngine;

public class Infrared : MonoBehaviour {
	// Same growth as the sniper aim in SkillAssist: 12 units a second.
	private const float GrowSpeed = 12f;

	private float maxLength, length;

	public void PlayInfrared(int skillID) {
		maxLength = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID).atkDistance;
		length = 1f;
		transform.localScale = new Vector3(1f, 1f, length);
	}

	void Update() {
		if (length < maxLength) {
			length = Mathf.Min(length + GrowSpeed * Time.deltaTime, maxLength);
			transform.localScale = new Vector3(1f, 1f, length);
		}
	}
}
