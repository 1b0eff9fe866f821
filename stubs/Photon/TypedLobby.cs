// Stand-in for Photon PUN's TypedLobby: the lobby a room is listed in (only the default one here).
public class TypedLobby {
	public static readonly TypedLobby Default = new TypedLobby();
}
