/*
 * Runs the pre-match room: it joins a room or sets up bots, fills a slot per player, loads the
 * "Map" scene in the background and activates it when ready. JoinRoom calls InitData, which
 * prepares a bot match when roomPlayerCount is 1 and otherwise prepares a Photon room and
 * connects. Update then moves through three phases driven by isLoadMap and isLoadingFinish:
 * starting the load, advancing the progress bar, and waiting out finishWaitTime. In networked
 * play, each client reports to the master client through LoadingFinishPRC, and the master starts
 * everyone through StartGameRPC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine.SceneManagement;

    public class UIRoomNew : Photon.MonoBehaviour {
        public UILabel roomName;
        public UILabel roomMaster;
        /// <summary>
        /// 加弹时界面
        /// </summary>
        public GameObject loadingObj;
        /// <summary>
        /// 当前加载进度
        /// </summary>
        public UISprite loadingBar;
        /// <summary>
        /// 进度文字
        /// </summary>
        public UILabel loadingLabel;
        /// <summary>
        /// 加载界面背景
        /// </summary>
        public GameObject loadingBG;
        public GameObject photonUI;
        /// <summary>
        /// 已经加载完成的人数
        /// </summary>
        public int loadingFinishNum = 0;



        /// <summary>
        /// Collects frame time in the waiting phase. Each time it passes one second, the player
        /// slots are refreshed and one second is subtracted.
        /// </summary>
        private float costTime = 0;
        /// <summary>
        /// Counts up in phase three, and the scene activates at 10. StartGameLoc sets it straight
        /// to 10; otherwise it reaches 10 on its own after ten seconds.
        /// </summary>
        private float finishWaitTime = 0;
        /// <summary>
        /// 关卡加载进度
        /// </summary>
        private int _nowprocess = 0;
        /// <summary>
        /// 关卡加载异步
        /// </summary>
        private AsyncOperation async;
        /// <summary>
        /// 是否加载关卡
        /// </summary>
        private bool isLoadMap = false;
        /// <summary>
        /// 自己的关卡是否加载完成
        /// </summary>
        private bool isLoadingFinish = false;

        /// <summary>
        /// Update does nothing until InitData has run.
        /// </summary>
        private bool isInit = false;

        private UIRoomLoading[] _itemsSlots;
        /// <summary>
        /// Built on first access from every UIRoomLoading under this object, inactive ones
        /// included, and then cached. Room IDs index this array directly, so an ID at or past its
        /// length throws IndexOutOfRangeException.
        /// </summary>
        public UIRoomLoading[] itemsSlots {
            get {
                if (_itemsSlots == null) {
                    List<UIRoomLoading> list = new List<UIRoomLoading>();

                    UIRoomLoading[] allItemsSlotsObjt = this.gameObject.GetComponentsInChildren<UIRoomLoading>(true);
                    foreach (UIRoomLoading item in allItemsSlotsObjt) {

                        list.Add(item);
                    }
                    _itemsSlots = list.ToArray();

                }

                return _itemsSlots;
            }


        }

        void Start() {


        }



        IEnumerator LoadScene() {
            isLoadMap = true;

            loadingObj.gameObject.SetActive(true);
            loadingBar.fillAmount = 0;
            loadingLabel.text = Localization.Get("IDS_DES_LOADING");

            //加载关卡
            async = SceneManager.LoadSceneAsync("Map");
            // With activation held, the load stops at progress 0.9 until allowSceneActivation
            // becomes true. The yield therefore ends only after the scene switches.
            async.allowSceneActivation = false;

            yield return async;

        }

        void OnEnable() {
        }



        private void InitData() {
            isLoadMap = false;
            isLoadingFinish = false;
            finishWaitTime = 0;
            loadingFinishNum = 0;
            costTime = 0;
            loadingObj.gameObject.SetActive(false);
            PlayerData.Instance.isAIModel = false;

            // A one-player room runs with bots: the Photon UI is hidden and the bot names are
            // filled at once. Otherwise the nickname is set to "name,roomID", which Update splits
            // to place each player in a slot.
            if (PlayerData.Instance.roomPlayerCount == 1) {
                PlayerData.Instance.isAIModel = true;
                photonUI.SetActive(false);
                InitAIPlayerInRoom();
                loadingBG.gameObject.SetActive(true);
            } else {
                loadingBG.gameObject.SetActive(false);
                PhotonManager.instance.curPhotonState = EnumPhotonState.Room;
                photonUI.SetActive(true);
                PhotonManager.instance.default_room = PlayerData.Instance.roomName;
                PhotonNetwork.player.NickName = PlayerData.Instance.nickName + "," + PlayerData.Instance.roomID;
            }
            isInit = true;
        }

        public void JoinRoom() {
            InitData();
            // Bot mode skips Photon entirely here.
            if (!PlayerData.Instance.isAIModel) {
                roomName.text = Localization.Get("IDS_DES_ROOM_NUMBER") + PlayerData.Instance.roomName;
                if (!PhotonNetwork.connected) {
                    // Without a connection, Connect is called; when already connected, the client
                    // joins the default room set in InitData.
                    PhotonManager.instance.Connect();
                } else {
                    PhotonManager.instance.JoinDefaultRoom();
                }
            }
        }

        [PunRPC]
        public void LoadingFinishPRC() {
            // This RPC is sent to the master client. When the count equals the room's player
            // count, the master starts locally and sends StartGameRPC to the others. Any call past
            // that count does nothing more, because the check is for equality.
            loadingFinishNum++;
            if (loadingFinishNum == PhotonNetwork.room.PlayerCount) {
                StartGameLoc();
                photonView.RPC("StartGameRPC", PhotonTargets.Others);
            }
        }

        [PunRPC]
        public void StartGameRPC() {
            StartGameLoc();
        }

        public void StartGameLoc() {
            // Takes effect only after this client's own load reached 100. A client still loading
            // ignores it and later falls back to the ten-second wait in Update.
            if (isLoadingFinish) {
                finishWaitTime = 10;
            }
        }

        public void OnMasterClientSwitched(PhotonPlayer player) {
            // Shows whether this client is the master client, as the text True or False.
            roomMaster.text = PhotonNetwork.isMasterClient.ToString();
        }

        public void OnPhotonPlayerConnected(PhotonPlayer player) {

        }

        public void OnPhotonPlayerDisconnected(PhotonPlayer player) {

        }

        public void OnJoinedRoom() {
            roomMaster.text = PhotonNetwork.isMasterClient.ToString();
            ShowRoomItem(PlayerData.Instance.roomID, PlayerData.Instance.nickName);
            // A master client in a one-player room also builds the bot name list.
            if (PhotonNetwork.isMasterClient && PlayerData.Instance.roomPlayerCount == 1) {
                InitAIPlayerInRoom();
            }
        }

        /// <summary>
        /// Returns early when the slot already holds a room item, so the once-per-second refresh in
        /// Update creates no duplicates. The item is created on this client only.
        /// </summary>
        public void ShowRoomItem(int id, string name) {
            itemsSlots[id].HideLoadingSpr();
            if (itemsSlots[id].transform.Find("RoomItem(Clone)") != null) {
                return;
            }
            GameObject roomItem = Instantiate(Resources.Load("Prefabs/RoomItem")) as GameObject;
            if (roomItem != null) {
                UIRoomItem item = roomItem.GetComponent<UIRoomItem>();
                item.gameObject.SetActive(true);
                item.RefreshItem(name);
                item.transform.parent = itemsSlots[id].transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        private int curAIIndex = 0;

        /// <summary>
        /// Fills aiNameList with robotNum + 1 distinct names, and the entry at index roomID is the
        /// local player's own nickname. A random name that is already taken is drawn again. E.g.
        /// with robotNum 3 and roomID 1, the list is bot, self, bot, bot.
        /// </summary>
        private void InitAIPlayerInRoom() {
            PlayerData.Instance.isAIModel = true;
            PlayerData.Instance.aiNameList.Clear();
            curAIIndex = 0;
            // The loop ends only after enough distinct names are drawn, so the random robot name
            // pool needs at least robotNum distinct names.
            while (PlayerData.Instance.aiNameList.Count <= PlayerData.Instance.robotNum) {
                if (curAIIndex == PlayerData.Instance.roomID) {
                    //如果是自己则增加自己的名字
                    PlayerData.Instance.aiNameList.Add(PlayerData.Instance.nickName);
                    curAIIndex += 1;
                } else {
                    string newAiName = Singleton<DataManager>.Instance.GetRandomRobotNickName();
                    if (!PlayerData.Instance.aiNameList.Contains(newAiName)) {
                        PlayerData.Instance.aiNameList.Add(newAiName);
                        curAIIndex += 1;
                    }
                }
            }
        }

        void Update() {
            if (!isInit) {
                return;
            }

            if (!isLoadMap)//1. 等待所有玩家加载房间
            {
                if (!PlayerData.Instance.isAIModel) {
                    costTime += Time.deltaTime;
                    if (costTime >= 1) {
                        costTime--;
                        foreach (PhotonPlayer p in PhotonNetwork.playerList) {
                            // Splits the nickname set in InitData at the comma: part 0 is the
                            // shown name and part 1 the slot index, so "nick,2" puts "nick" in
                            // slot 2.
                            string[] nickParts = p.NickName.Split(',');
                            ShowRoomItem(int.Parse(nickParts[1]), nickParts[0]);
                        }
                        // The load starts on the first one-second tick. LoadScene sets isLoadMap
                        // before its first yield, so later frames leave this phase.
                        if (!isLoadMap) {
                            _nowprocess = 0;
                            StartCoroutine(LoadScene());
                        }
                    }
                } else if (!isLoadMap) {
                    // Bot mode starts loading on the first Update after InitData.
                    _nowprocess = 0;
                    StartCoroutine(LoadScene());
                }
            } else if (!isLoadingFinish)//2. 加载地图资源
            {
                if (async != null) {
                    int finishProcess;
                    // Progress holds at 0.9 while activation is held, so 0.9 and above counts as
                    // 100. The bar climbs one percent per frame toward that value, so even an
                    // instant load takes 100 frames to show full.
                    if (async.progress < 0.9f) {
                        finishProcess = (int)(async.progress * 100);
                    } else {
                        finishProcess = 100;
                    }

                    if (_nowprocess < finishProcess) {
                        _nowprocess++;
                    }

                    loadingBar.fillAmount = _nowprocess / 100.0f;
                    if (_nowprocess == 100) {
                        // In bot mode the scene activates as soon as the bar reaches 100. In
                        // networked play the client marks itself done, tells the master client and
                        // waits in phase three.
                        if (PlayerData.Instance.isAIModel) {
                            async.allowSceneActivation = true;
                        } else {
                            isLoadingFinish = true;
                            photonView.RPC("LoadingFinishPRC", PhotonTargets.MasterClient);
                            loadingLabel.text = Localization.Get("IDS_DES_LOADED");
                        }
                    }
                }
            } else//3. 地图加载完毕，等待时间完成
            {
                // async is cleared after activation so the scene is allowed to activate only once.
                finishWaitTime += Time.deltaTime;
                if (finishWaitTime >= 10 && async != null) {
                    async.allowSceneActivation = true;
                    async = null;
                }
            }
        }
    }
