// A joystick either moves the player or aims a skill.
public enum EnumJoystickType {
	Move,
	Skill
}
