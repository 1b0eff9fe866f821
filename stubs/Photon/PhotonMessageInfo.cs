// Stand-in for Photon PUN's PhotonMessageInfo: who sent an RPC or update, when, and through which view.
public struct PhotonMessageInfo {
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) {
		sender = player;
		this.timestamp = timestamp;
		photonView = view;
	}
}
