// Stand-in for Photon PUN's RoomOptions: settings of a room to create.
public class RoomOptions {
	public byte MaxPlayers;
}
