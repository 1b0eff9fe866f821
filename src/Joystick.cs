// On-screen stick: takes a touch (or the mouse) that begins within radius of its position and reports its drag as an axis.
using System;
using UnityEngine;

public class Joystick : MonoBehaviour {
	/// <summary>
	/// -2 means no press is tracked and -1 means the mouse. Unity touch finger ids are never
	/// negative, so neither value clashes with one.
	/// </summary>
	private const int NoFinger = -2, MouseFinger = -1;

	/// <summary>
	/// The static events fire for every Joystick, and the instance events only for this one. Raise
	/// calls the static handlers first.
	/// </summary>
	public static event Action<Joystick> OnJoystickPress;
	public static event Action<Joystick> OnJoystickMoveStart;
	public static event Action<Joystick> OnJoystickHolding;
	public static event Action<Joystick> OnJoystickMoveEnd;

	public event Action<Joystick> OnSkillJoystickPress;
	public event Action<Joystick> OnSkillJoystickMoveStart;
	public event Action<Joystick> OnSkillJoystickHolding;
	public event Action<Joystick> OnSkillJoystickMoveEnd;

	public EnumJoystickType joystickType = EnumJoystickType.Move;
	public float radius = 100f;
	public UISprite lighting;
	// Drag from the centre in radii, at most length 1; x right, y up.
	public Vector2 joystickAxis;

	private int finger = NoFinger;
	private bool moved;
	private Vector2 pressPos, touchPos;

	public Vector2 JoystickAxis {
		get { return joystickAxis; }
	}

	public Vector2 GetCurrentTouchPos() {
		return touchPos;
	}

	public void SetLighting(int value) {
		if (lighting != null) {
			lighting.alpha = value;
		}
	}

	void Update() {
		if (finger == NoFinger) {
			TryPress();
			return;
		}
		bool held = false;
		if (finger == MouseFinger) {
			held = Input.GetMouseButton(0);
			touchPos = Input.mousePosition;
		} else {
			// If the tracked finger is no longer among the touches, held stays false and the press
			// ends this frame.
			for (int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.GetTouch(i);
				if (t.fingerId == finger) {
					touchPos = t.position;
					held = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
				}
			}
		}
		// With radius 100 and centre (500, 300), a touch at (560, 380) gives (0.6, 0.8). A touch
		// at (650, 300) gives (1.5, 0), which is clamped to (1, 0).
		joystickAxis = Vector2.ClampMagnitude((touchPos - Center()) / radius, 1f);
		// MoveEnd fires before the axis is zeroed, so its handlers still see the last drag. It
		// also fires for a press that never moved.
		if (!held) {
			finger = NoFinger;
			SetLighting(0);
			Raise(OnJoystickMoveEnd, OnSkillJoystickMoveEnd);
			joystickAxis = Vector2.zero;
			return;
		}
		// MoveStart fires once per press, on the first frame the touch differs from the press
		// point, even by one pixel. Holding then fires every frame, starting with that same frame.
		if (!moved && touchPos != pressPos) {
			moved = true;
			Raise(OnJoystickMoveStart, OnSkillJoystickMoveStart);
		}
		if (moved) {
			Raise(OnJoystickHolding, OnSkillJoystickHolding);
		}
	}

	private void TryPress() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch(i);
			if (t.phase == TouchPhase.Began && Inside(t.position)) {
				Press(t.fingerId, t.position);
				return;
			}
		}
		// The mouse is checked only when there are no touches, and only on the frame the button
		// goes down.
		if (Input.touchCount == 0 && Input.GetMouseButtonDown(0) && Inside(Input.mousePosition)) {
			Press(MouseFinger, Input.mousePosition);
		}
	}

	private void Press(int id, Vector2 pos) {
		finger = id;
		moved = false;
		pressPos = touchPos = pos;
		joystickAxis = Vector2.ClampMagnitude((pos - Center()) / radius, 1f);
		Raise(OnJoystickPress, OnSkillJoystickPress);
	}

	private Vector2 Center() {
		return transform.position;
	}

	private bool Inside(Vector2 pos) {
		return Vector2.Distance(pos, Center()) <= radius;
	}

	private void Raise(Action<Joystick> all, Action<Joystick> own) {
		if (all != null) {
			all(this);
		}
		if (own != null) {
			own(this);
		}
	}

	/// <summary>
	/// Disabling clears the press without raising MoveEnd, so listeners get no end event for a
	/// press cut short this way.
	/// </summary>
	void OnDisable() {
		finger = NoFinger;
		joystickAxis = Vector2.zero;
	}
}
