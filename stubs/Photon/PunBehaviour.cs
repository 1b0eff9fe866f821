// Stand-in for Photon PUN's Photon.PunBehaviour: overridable callbacks that PhotonNetwork sends.
namespace Photon {
	public class PunBehaviour : MonoBehaviour {
		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnDisconnectedFromPhoton() { }
	}
}
