// Anything that hurts on contact: who fired it and with which skill, read by the actors it hits.
using UnityEngine;

public class Bullet : MonoBehaviour {
	public RoleData sender;
	public int skillID;
	public float speed;
}
