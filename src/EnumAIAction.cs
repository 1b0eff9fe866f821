// States of the bot think loop.
public enum EnumAIAction {
	Idel,
	MoveSafeZone,
	SearchRole,
	Attack
}
