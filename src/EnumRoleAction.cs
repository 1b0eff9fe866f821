// Role animation states; the value is the Animator "state" parameter and the skill table's action.
public enum EnumRoleAction {
	IDLE = 0,
	RUN = 1,
	ROLL = 2,
	ATTACK = 3,
	ATK_PISTOL = 4,
	ATK_AIR = 5,
	ATK_GOURP = 6,
	ATK_SNIPER_START = 7,
	CAST = 8,
	CASTING = 9,
	CURE = 10,
	CURING = 11,
	CURE_END = 12,
	CHAT = 13,
	LAUGH = 14,
	LIE = 15
}
