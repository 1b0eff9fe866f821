// Stand-in for Photon PUN's Room: the room the local client is in.
public class Room {
	public readonly string Name;
	public int PlayerCount { get { return PhotonNetwork.room == this ? PhotonNetwork.playerList.Length : 0; } }

	public Room(string name) {
		Name = name;
	}
}
