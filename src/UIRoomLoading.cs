/*
 * One player slot on the room screen. It toggles its loading sprite and removes its
 * RoomItem(Clone) child. UIRoomNew collects these slots by component and indexes them by room ID.
 */
using UnityEngine;


    public class UIRoomLoading : MonoBehaviour {
        public UISprite loadingSpr;
        void Start() {
        }

        public void ClearRoomItem() {
            if (transform.Find("RoomItem(Clone)") != null) {
                GameObject roomItem = transform.Find("RoomItem(Clone)").gameObject;
                if (roomItem.gameObject != null) {
                    Destroy(roomItem.gameObject);
                }
            }
        }
        public void HideLoadingSpr() {
            loadingSpr.gameObject.SetActive(false);
        }
        public void ShowLoadingSpr() {
            loadingSpr.gameObject.SetActive(true);
        }

        void Update() {
        }
    }
