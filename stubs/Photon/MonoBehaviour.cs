// Stand-in for Photon PUN's Photon.MonoBehaviour: a script with access to its PhotonView.
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
