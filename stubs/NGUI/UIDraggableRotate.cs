// Stand-in for NGUI-style UIDraggableRotate: dragging turns the target around its up axis.
using UnityEngine;

public class UIDraggableRotate : MonoBehaviour {
	public Transform target;
	public float speed = 0.5f;

	void OnDrag(Vector2 delta) {
		if (target != null) target.localRotation = Quaternion.Euler(0f, -delta.x * speed, 0f) * target.localRotation;
	}
}
