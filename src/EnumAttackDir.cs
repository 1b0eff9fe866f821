// Where the player's next shot points: actor forward, joystick direction or the aimed enemy.
public enum EnumAttackDir {
	Forward,
	Joystick,
	Enemy
}
