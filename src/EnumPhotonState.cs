// What the Photon connection is used for: the room before a match or the match itself.
public enum EnumPhotonState {
	Room = 1,
	Game = 2
}
