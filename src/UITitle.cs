/*
 * Main title screen: Awake binds the online, store and rank buttons, fills name, level, gold and
 * diamonds, and subscribes to PlayerData's refresh event until OnDestroy. Pressing online runs
 * StartGame, which sends an enter-lobby request; the reply opens the lobby. Closing the lobby
 * sends a leave request whose reply hides it. A battle-begin message stores room data in
 * PlayerData and swaps to the room view. The MessageCenter observers and the lobby close hook
 * exist only while the screen is enabled, and each enable rebuilds the preview model.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using EvroLio;
using ProtoCode;

public class UITitle : MonoBehaviour
{
    public UILabel playerNameLabel;
    public UILabel playerLevelLabel;
    public UILabel goldNumLabel;
    public UILabel diamondsNumLabel;
    public GameObject model;

    public GameObject btnOnLine;
    public GameObject btnStore;
    public GameObject btnRank;

    public UIRoomNew uiRoom;
	public GameObject mainRoot;
    public UILobby uiLobby;

    public UILabel languageLabel;

	//预览模型的地方
	public GameObject previewModel;
	//拖动来转动模型
	public UIDraggableRotate draggableRotateTarget;

	// Use this for initialization
	void Awake ()
    {
        UIEventListener.Get(btnOnLine).onClick = OnLineOnClick;
        UIEventListener.Get(btnStore).onClick = StoreOnClick;
        UIEventListener.Get(btnRank).onClick = RankOnClick;

        PlayerData.Instance.OnRefreshPlayerPropCallback += OnRefreshPlayerProp;

        playerNameLabel.text = PlayerData.Instance.nickName;
        playerLevelLabel.text = string.Format("Lv.{0}", PlayerData.Instance.Level);
        goldNumLabel.text = PlayerData.Instance.gold.ToString();
        diamondsNumLabel.text = PlayerData.Instance.diamonds.ToString();

        // When a game was restarted, the flag is cleared and matchmaking begins at once, without
        // the player pressing online.
        if (Singleton<GameLogicManager>.Instance.isRestGame)
        {
            Singleton<GameLogicManager>.Instance.isRestGame = false;
            StartGame();
        }
    }

    //刷新玩家属性
    public void OnRefreshPlayerProp()
    {
        // Called by PlayerData's refresh event; it updates only gold and diamonds, not name or
        // level.
        goldNumLabel.text = PlayerData.Instance.gold.ToString();
        diamondsNumLabel.text = PlayerData.Instance.diamonds.ToString();
    }

    //清理掉所有的子对象
    void ClearAllPreviewModel()
    {
        for (int i = 0; i < previewModel.transform.childCount; i++)
        {
            GameObject.Destroy(previewModel.transform.GetChild(i).gameObject);
        }
    }

    private void OnEnable()
    {
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_EnterLobby, CallBack_Protobuf_EnterLobby);
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_LeaveLobby, CallBack_Protobuf_LeaveLobby);
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_BattleBegin, CallBack_Protobuf_BattleBegin);

        // Removed again in OnDisable, so one handler is registered while enabled.
        uiLobby.CloseLobbyCallback += CloseLobbyCallback; // 关界面回调
        
        // The analytics page "UIMain" is opened here and closed in OnDisable.
        AnalyticsWrapper.Instance.OpenPage("UIMain");

		//修改预览模型
		ClearAllPreviewModel();
		// Reloaded on every enable so that a model picked in the store appears on return; the
		// drag-rotate target is then pointed at the new instance.
		GameObject go = ResourceLoader.Load(Singleton<DataManager>.Instance.itemDataList.GetData(PlayerData.Instance.role_mine.modelID).modelItem) as GameObject;
		GameObject modelInstantiate = NGUITools.AddChild(previewModel, go);

		draggableRotateTarget.target = modelInstantiate.transform;
	}

    private void OnDisable()
    {
        uiLobby.CloseLobbyCallback -= CloseLobbyCallback;
        // The observers and the ClosePage call are skipped when MessageCenter no longer exists.
        if (Singleton<MessageCenter>.Instance != null)
        {
            Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_EnterLobby, CallBack_Protobuf_EnterLobby);
            Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_LeaveLobby, CallBack_Protobuf_LeaveLobby);
            Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_BattleBegin, CallBack_Protobuf_BattleBegin);

            AnalyticsWrapper.Instance.ClosePage("UIMain");
        }
    }
    //进入开黑或匹配
    public void SetCurrentRoom(bool isShowRoom)
    {
        // true hides the main root and preview, shows the room and joins it; false reverses the
        // visibility and joins nothing.
        mainRoot.SetActive(!isShowRoom);
        uiRoom.gameObject.SetActive(isShowRoom);
        model.gameObject.SetActive(!isShowRoom);

        if (isShowRoom)
        {
            uiRoom.JoinRoom();
        }
    }

	//回调关闭UILobby
    private void CloseLobbyCallback()
    {
        // The server reply comes back through CallBack_Protobuf_LeaveLobby, which hides the lobby.
        C2SLeaveLobby c2sMsg = new C2SLeaveLobby();
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_LeaveLobby, c2sMsg);
    }

    #region button event
    private void OnLineOnClick(GameObject go)
    {
        StartGame();
    }
    private void StartGame()
    {
        // The loading message stays up until the enter-lobby reply arrives.
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();


        // Resets these PlayerData flags and records the start time before each match request.
        PlayerData.Instance.isViewSpot = false;
        PlayerData.Instance.isViewSkillSpot = false;
        PlayerData.Instance.isAttkerCheckLogic = true;
        PlayerData.Instance.isShadow = false;
        PlayerData.Instance.startGameTime = Utils.GetTimeStamp();
       
        C2SEnterLobby c2sMsg = new C2SEnterLobby();
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_EnterLobby, c2sMsg);
    }
    private void StoreOnClick(GameObject go)
    {
        // The store and rank screens open through UIManager by their EnumUIType.
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.Store);
    }
    private void RankOnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.Rank);
    }
    
    //点击开始按钮，触发请求
    void CallBack_Protobuf_EnterLobby(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();
        // The reply carries the match wait time, which is passed to the lobby before it is shown.
        S2CEnterLobby s2cMsg = SocketManager.ProtoBuf_Deserialize <S2CEnterLobby>(_msgData);
        uiLobby.InitInfoData(s2cMsg.matchWillTime);
        uiLobby.gameObject.SetActive(true);
    }

    //大厅-离开房间
    void CallBack_Protobuf_LeaveLobby(byte[] _msgData)
    {
        uiLobby.gameObject.SetActive(false);
    }

    //检测加入房间
    void CallBack_Protobuf_BattleBegin(byte[] _msgData)
    {
        S2CBattleBegin s2cMsg = SocketManager.ProtoBuf_Deserialize<S2CBattleBegin>(_msgData);
        PlayerData.Instance.roomName = s2cMsg.roomID.ToString();
        // Fields are mapped across names: pos goes to roomID, roomID goes to roomName,
        // robotCountNum goes to roomSumNum.
        PlayerData.Instance.roomID = s2cMsg.pos;
        PlayerData.Instance.roomPlayerCount = s2cMsg.roomPersonCount;
        PlayerData.Instance.roomSumNum = s2cMsg.robotCountNum;
        // Example: roomSumNum 6 and roomPlayerCount 2 give robotNum 4.
        PlayerData.Instance.robotNum = PlayerData.Instance.roomSumNum - PlayerData.Instance.roomPlayerCount;
        PlayerData.Instance.randomSeed = s2cMsg.randomSeed;

        // Shows the room view and joins it, then hides the lobby.
        SetCurrentRoom(true);
        uiLobby.gameObject.SetActive(false);
    }
    #endregion
    // Update is called once per frame
    void Update ()
    {
	}
    void OnDestroy()
    {
        // Unsubscribes the handler added in Awake, so a destroyed title no longer receives gold
        // updates.
        PlayerData.Instance.OnRefreshPlayerPropCallback -= OnRefreshPlayerProp;
    }
}
