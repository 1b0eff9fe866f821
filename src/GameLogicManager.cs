/*
 * Handles session-wide network upkeep: a 15-second heartbeat ping while connected, the reconnect
 * flow, and server replies for error codes, property updates and entering the game. Start
 * registers the three reply handlers with MessageCenter, and OnDestroy removes the same ones.
 * ReconnectionGame connects, shows a loading message and sends EnterGame. The reply clears the
 * loading message and rebuilds the player's item dictionary. Property updates write into
 * PlayerData and, when isAutoRefreshProp is set, fire its refresh callback through Broadcast.
 */
using UnityEngine;

public delegate void Callback_NetMessage_Handle(byte[] _msgData);

public class GameLogicManager : Singleton<GameLogicManager>
{
	//心跳
	private float heartTime = 0f;

    public bool isRestGame = false;

    public string netState = string.Empty;
    public bool isAutoRefreshProp = true;

	public bool isShowGoogleAD = true;

	void Start()
	{
        //server error
        Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_ErrorCode, CallBack_Protobuf_ErrorCode);
		Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_UpProps, CallBack_Protobuf_UpProps);
        Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_EnterGame, CallBack_Protobuf_ReconnectionGame);
	}

	void OnDestroy()
	{
        //server error
        Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_ErrorCode, CallBack_Protobuf_ErrorCode);
		Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_UpProps, CallBack_Protobuf_UpProps);
        Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_EnterGame, CallBack_Protobuf_ReconnectionGame);
	}

	private void OnTimerBySecond()
	{

	}

	void Update ()
	{
		UpdateHeart(Time.deltaTime);

		if (SocketManager.Instance.isReConnectSucessful)
		{
			// The flag is cleared before DoReconnectEvent runs, so each successful reconnect
			// triggers the event once even though Update polls every frame.
			SocketManager.Instance.isReConnectSucessful = false;
			SocketManager.Instance.DoReconnectEvent();
		}
	}

    private void UpdateHeart(float delayTime)
    {
        if (!SocketManager.Instance.IsConnceted)
        {
            return;
        }

        // The counter advances only while connected and keeps its value across disconnects.
        heartTime += delayTime;
        if (heartTime >= 15f)
        {
            // Subtracting instead of zeroing keeps the overshoot: 15.03 seconds leaves 0.03 toward
            // the next ping.
            heartTime -= 15f;
            ProtoCode.C2SPING protoData = new ProtoCode.C2SPING();
            SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_Ping, protoData);
        }
    }

    public void ReconnectionGame()
    {
        SocketManager.Instance.Connect();

        ProtoCode.C2SEnterGame msg = new ProtoCode.C2SEnterGame();
        // The role id is read from the local role already held in PlayerData.
        msg.roleId = PlayerData.Instance.role_mine.roleID;

        Singleton<UIMessageBox>.Instance.ShowLoadingMessage(); //触发登录协议

        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_EnterGame, msg);

    }

    private void CallBack_Protobuf_ReconnectionGame(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();

        // Every reply on the EnterGame command lands here, not only replies to ReconnectionGame.
        // The dictionary is emptied first so that it mirrors the server's item list.
        PlayerData.Instance.itemDict.Clear();

        ProtoCode.S2CEnterGame response = SocketManager.ProtoBuf_Deserialize<ProtoCode.S2CEnterGame>(_msgData);
        foreach (var item in response.item)
        {
            // When the reply repeats an item id, the first entry is kept.
            if (!PlayerData.Instance.itemDict.ContainsKey(item.itemID))
            {
                PlayerData.Instance.itemDict.Add(item.itemID, item);
            }
        }

    }



    private void CallBack_Protobuf_ErrorCode(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();

        ProtoCode.S2CErrorCode response = SocketManager.ProtoBuf_Deserialize<ProtoCode.S2CErrorCode>(_msgData);

        // Codes 1004 and 1011 get localized texts; any other code is shown as its bare number.
        if (response.errorCode == 1004)
        {
            Singleton<UIMessageBox>.Instance.ShowMessageContent(Localization.Get("IDS_DES_NAME_REPETITION"), MB_TYPE.MB_SCALE_TEXT);
        }
        else if (response.errorCode == 1011)
        {
            Singleton<UIMessageBox>.Instance.ShowMessageContent(Localization.Get("IDS_DES_NO_MONEY"), MB_TYPE.MB_SCALE_TEXT);
        }
        else
        {
            Singleton<UIMessageBox>.Instance.ShowMessageContent(response.errorCode.ToString(), MB_TYPE.MB_SCALE_TEXT);
        }
    }
		
	private void CallBack_Protobuf_UpProps(byte[] _msgData)
	{ 
		ProtoCode.S2CUpProps response = SocketManager.ProtoBuf_Deserialize<ProtoCode.S2CUpProps>(_msgData);

        Debug.Log("response.prop.Count:" + response.prop.Count);
        for (int i = 0; i < response.prop.Count; i++)
        {
			int id = response.prop[i].index;
			int value = response.prop[i].value;
			// Gold is mirrored into PlayerData.gold as well as into the props table.
			if (id == (int)RolePropKey.Gold) PlayerData.Instance.gold = value;
			PlayerData.Instance.role_mine.props[id] = value;
			
			Debug.Log("更新" + id + ",value:" + value);
		}

		// With auto refresh off, updates stay silent until a caller invokes Broadcast itself.
		if (isAutoRefreshProp)
		{
			Broadcast();
		}
	}

	public void Broadcast()
	{
		// The null check covers the case where no listener is subscribed.
		if(PlayerData.Instance.OnRefreshPlayerPropCallback != null)
			PlayerData.Instance.OnRefreshPlayerPropCallback();
	}


}
