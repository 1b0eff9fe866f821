/*
 * One player entry in a room slot. RefreshItem puts the player name on its label, and its other
 * methods have empty bodies.
 */
using UnityEngine;

    public class UIRoomItem : Photon.MonoBehaviour {
        public UISprite headSpr;
        public UILabel nickName;

        void Awake() {
        }

        void Start() {
        }

        public void RefreshItem(string name) {
            nickName.text = name;
        }


        void Update() {
        }

        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        }
    }
