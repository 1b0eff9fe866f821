// Stand-in for Photon PUN's PhotonPlayer: a player of the room.
public class PhotonPlayer {
	public readonly int ID;
	public readonly bool IsLocal;
	public string NickName;

	public PhotonPlayer(bool isLocal, int actorID, string name) {
		IsLocal = isLocal;
		ID = actorID;
		NickName = name;
	}
}
