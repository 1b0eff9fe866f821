/*
 * Detail dialog for one shop entry: InitDialogInfo stores the owning UIStore, the entry index and
 * its data, loads a preview model, plays an open tween and picks which buttons to show. Buy, use
 * and watch-ad clicks send requests behind a loading message. The MessageCenter callbacks,
 * registered only while the dialog is enabled, update PlayerData and call
 * uiStore.RefreshChooseItem so the list matches. A free-gold ad button has a cooldown, kept as a
 * timestamp in PlayerPrefs and counted down in _waitADTime once per TimerManager tick.
 */
using System.Linq;
using UnityEngine;
using EvroLio;
using ProtoCode;

public class UIStoreDialog : MonoBehaviour
{
    public UILabel nameLabel;
    public GameObject previewModel;
    public UILabel propLabel;
    public GameObject buyInfo;
    public GameObject btnBuy;
    public GameObject btnChooseYes;
    public GameObject btnChooseNo;
    public GameObject btnClose;
    public GameObject freeGold;
    public UILabel freeGoldLabel;
    public GameObject ui;
    private TweenScale ts;

    private ShopInfoData shopInfoData;
    private int id;
    private UIStore uiStore;

    /// <summary>
    /// Item id of the pending use request, read by the use-item reply.
    /// </summary>
    private string _curItem;
    /// <summary>
    /// Remaining cooldown; -1 means no countdown is running.
    /// </summary>
    private int _waitADTime;//多少秒后，看广告可得活动赠送

    // Use this for initialization
    void Start ()
    {
        UIEventListener.Get(btnBuy).onClick = BuyOnClick;
        UIEventListener.Get(btnChooseYes).onClick = ChooseYesClick;
        UIEventListener.Get(btnChooseNo).onClick = ChooseNoClick;
        UIEventListener.Get(btnClose).onClick = CloseClick;
        UIEventListener.Get(freeGold).onClick = FreeGoldClick;
    }

    private void OnEnable()
    {
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_UnityAD, CallBack_Protobuf_UnityAD);
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_BuyItem, CallBack_Protobuf_BuyItem);
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_UseItem, CallBack_Protobuf_UseItem);
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_UnityADFinish, CallBack_Protobuf_UnityADFinish);

        Singleton<TimerManager>.Instance.OnTimerBySecond += OnTimerBySecond;//秒计时
    }

    private void OnDisable()
    {
        // Removing the observers and the timer hook here means the dialog does not handle replies
        // that arrive after it is closed.
        Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_UnityAD, CallBack_Protobuf_UnityAD);
        Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_BuyItem, CallBack_Protobuf_BuyItem);
        Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_UseItem, CallBack_Protobuf_UseItem);
        Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_UnityADFinish, CallBack_Protobuf_UnityADFinish);

        Singleton<TimerManager>.Instance.OnTimerBySecond -= OnTimerBySecond;//秒计时
    }

    public void UseItem(string itemID)
    {
        _curItem = itemID;
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();

        C2SUseItem c2sMsg = new C2SUseItem();
        c2sMsg.itemID = itemID;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_UseItem, c2sMsg);
    }

    private void CallBack_Protobuf_UseItem(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();

        // Same swap as in UIStore: the worn item drops to itemType 0, the new id becomes the model
        // and, if owned, gets itemType 1; the buttons then switch to the in-use state.
        if (PlayerData.Instance.itemDict.ContainsKey(PlayerData.Instance.role_mine.modelID))
        {
            PlayerData.Instance.itemDict[PlayerData.Instance.role_mine.modelID].itemType = 0;
        }

        PlayerData.Instance.role_mine.modelID = _curItem;
        if (PlayerData.Instance.itemDict.ContainsKey(_curItem))
        {
            PlayerData.Instance.itemDict[_curItem].itemType = 1;
        }
        // Uses the dialog's own entry index, so the list highlights the entry this dialog shows.
        uiStore.RefreshChooseItem(id);

        buyInfo.SetActive(false);
        btnChooseYes.SetActive(true);
        btnChooseNo.SetActive(false);
    }

    void CallBack_Protobuf_UnityAD(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();

        //统计广告
        AnalyticsWrapper.Instance.GetItem(true, ServerManager.s_videoADGoldStoreS, null, 0, 0, Umeng.GA.BonusSource.Source5);

        // Logs analytics first, then starts the cooldown and plays the ad.
        ShowAdReward();
    }

    /// <summary>
    /// Reply to the finish notice sent by AdFinishCallback; it only logs analytics.
    /// </summary>
    void CallBack_Protobuf_UnityADFinish(byte[] _msgData)
    {
        //统计广告
        AnalyticsWrapper.Instance.GetItem(true, ServerManager.s_videoADGoldStoreE, null, 0, 0, Umeng.GA.BonusSource.Source6);
    }

    //购买返回
    void CallBack_Protobuf_BuyItem(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();

        if (PlayerData.Instance.itemDict.ContainsKey(PlayerData.Instance.role_mine.modelID))
        {
            PlayerData.Instance.itemDict[PlayerData.Instance.role_mine.modelID].itemType = 0;
        }

        // An item not yet owned is added already marked in use; an owned item keeps its stored
        // itemType.
        if (!PlayerData.Instance.itemDict.ContainsKey(shopInfoData.itemID))
        {
            ItemInfo _info = new ItemInfo();
            _info.itemID = shopInfoData.itemID;
            _info.itemType = 1;
            PlayerData.Instance.itemDict.Add(_info.itemID, _info);
        }

        PlayerData.Instance.role_mine.modelID = shopInfoData.itemID;

        //统计购买
        AnalyticsWrapper.Instance.UseItem(shopInfoData.itemID, 1, shopInfoData.price);

        uiStore.RefreshChooseItem(id);

        buyInfo.SetActive(false);
        btnChooseYes.SetActive(true);
        btnChooseNo.SetActive(false);

        Singleton<UIMessageBox>.Instance.ShowMessageContent(Localization.Get("IDS_DES_BUY_SUCCESSFUL"), MB_TYPE.MB_POSITION_TEXT);
    }

    //清理掉所有的子对象
    void ClearAllPreviewModel()
    {
        for (int i = 0; i < previewModel.transform.childCount; i++)
        {
            // Destroy runs at the end of the frame, so the children stay in place and the loop
            // reaches each one.
            GameObject.Destroy(previewModel.transform.GetChild(i).gameObject);
        }
    }

    //初始化商品详情
    public void InitDialogInfo(UIStore target, int id, ShopInfoData data)
    {
        uiStore = target;
        this.id = id;
        shopInfoData = data;
        //预览效果清理
        ClearAllPreviewModel();
        // Adds a fresh preview of the item's model under previewModel after the old previews are
        // queued for removal.
        GameObject go = ResourceLoader.Load(Singleton<DataManager>.Instance.itemDataList.GetData(shopInfoData.itemID).modelItem) as GameObject;
        NGUITools.AddChild(previewModel, go);

        int curTimeStamp = int.Parse(Utils.GetTimeStamp());
        // With no stored timestamp the default sits exactly s_videoADtime seconds back, so the
        // check below passes and the ad button shows.
        int adtime = PlayerPrefs.GetInt("showAdTimeStamp", curTimeStamp - ServerManager.s_videoADtime);//免激活期内，计数0
        _waitADTime = -1;
        // Example: with s_videoADtime at 300 and the last ad 100 seconds ago, the button hides and
        // _waitADTime becomes 200.
        if (curTimeStamp - adtime >= ServerManager.s_videoADtime)
        {//可观看广告
            freeGold.SetActive(true);
            freeGoldLabel.text = Localization.Get("IDS_BUTTON_ADVERTISING");
        }
        else
        {//计数中
            freeGold.SetActive(false);
            _waitADTime = ServerManager.s_videoADtime - (curTimeStamp - adtime);
            freeGoldLabel.text = Utils.GetTimeStr(_waitADTime);
        }

        // The TweenScale is fetched once, then replayed from zero to full size over 0.3 seconds on
        // every open.
        if(ts == null)
        {
            ts = ui.GetComponent<TweenScale>();
        }
        ts.from = Vector3.zero;
        ts.to = Vector3.one;
        ts.duration = 0.3f;
        ts.ResetToBeginning();
        ts.Play(true);

        nameLabel.text = Localization.Get(Singleton<DataManager>.Instance.itemDataList.GetData(data.itemID).name);

        //已购买
        if (PlayerData.Instance.itemDict.ContainsKey(data.itemID))
        {
            // Here the worn state comes from role_mine.modelID, whereas UIStoreItem reads
            // itemType. Owned entries show the in-use button when worn and the use button
            // otherwise; unowned entries show the price block.
            if (PlayerData.Instance.role_mine.modelID == data.itemID)
            {//使用中
                buyInfo.SetActive(false);
                btnChooseYes.SetActive(true);
                btnChooseNo.SetActive(false);
            }
            else
            {//闲置中
                buyInfo.SetActive(false);
                btnChooseYes.SetActive(false);
                btnChooseNo.SetActive(true);
            }
        }
        else//未购买
        {
            buyInfo.SetActive(true);
            btnChooseYes.SetActive(false);
            btnChooseNo.SetActive(false);
        }
        

    }

    //刷新状态（每秒更新一次）
    void OnTimerBySecond()
    {
        // Once it reaches zero the count goes back to -1 and the ad button shows again.
        if(_waitADTime == -1)
        {
            return;
        }
        // Example: from 2, the first tick shows 1; the next tick reaches 0, clears the count and
        // shows the ad button.
        _waitADTime--;
        if (_waitADTime <= 0)
        {
            _waitADTime = -1;
            freeGold.SetActive(true);
            freeGoldLabel.text = Localization.Get("IDS_BUTTON_ADVERTISING");
            return;
        }
        freeGoldLabel.text = Utils.GetTimeStr(_waitADTime);
    }
    #region button event
    private void ChooseYesClick(GameObject go)
    {
        
    }

    private void ChooseNoClick(GameObject go)
    {
        // Sends a use request for this entry; the reply handler switches the buttons.
        UseItem(shopInfoData.itemID);
    }

    private void CloseClick(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    private void FreeGoldClick(GameObject go)
    {
        // Asks the server before anything plays; the ad starts only from the reply handler
        // CallBack_Protobuf_UnityAD.
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
        C2SSeeUnityAd c2sMsg = new C2SSeeUnityAd();
        c2sMsg.type = 0;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_UnityAD, c2sMsg);
    }

    //显示广告与奖励
    private void ShowAdReward(int rewardGold = 0)
    {
        int curTimeStamp = int.Parse(Utils.GetTimeStamp());
        // The timestamp is stored before the ad plays, so the cooldown starts whether or not the
        // ad finishes; InitDialogInfo reads it on the next open.
        PlayerPrefs.SetInt("showAdTimeStamp", curTimeStamp);//每次调用广告，均为进入激活，计时重置

        _waitADTime = ServerManager.s_videoADtime;
        freeGoldLabel.text = Utils.GetTimeStr(_waitADTime);
        freeGold.SetActive(false);

        // Only the finish callback is passed; AdFinishCallback then notifies the server.
        UnityAdsHelper.ShowAd(null, AdFinishCallback);
    }

    private void AdFinishCallback()
    {
        C2SSeeUnityAdFinish c2sMsg = new C2SSeeUnityAdFinish();
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_UnityADFinish, c2sMsg);
    }

    private void AdSkipCallback()
    {
        
    }

    private void AdFailedCallback()
    {
    }

    //购买
    private void BuyOnClick(GameObject go)
    {
        // Checks gold locally first; a shortfall shows a message and sends nothing.
        if (PlayerData.Instance.gold < shopInfoData.price)
        {
            Singleton<UIMessageBox>.Instance.ShowMessageContent(Localization.Get("IDS_DES_NO_MONEY"), MB_TYPE.MB_SCALE_TEXT);
            return;
        }

        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
        C2SBuyItem c2sMsg = new C2SBuyItem();
        // The buy request names the shop entry by its id, while use requests send the item id.
        c2sMsg.itemID = shopInfoData.id;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_BuyItem, c2sMsg);
    }
    #endregion


    // Update is called once per frame
    void Update ()
    {
	}
}
