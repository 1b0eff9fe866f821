/*
 * Store screen: InitStoreData builds one UIStoreItem per shop data entry under the grid, indexed
 * by position, and records which index matches the worn model. Clicking an entry opens
 * UIStoreDialog through ShowStoreDialog. Using an entry sends a use request; its reply swaps the
 * worn model in PlayerData, and RefreshChooseItem then redraws the old and new entries. The gold
 * label follows PlayerData's refresh event, subscribed in Start and removed in OnDestroy, while
 * the use-item observer exists only while the screen is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using EvroLio;
using ProtoCode;

public class UIStore : MonoBehaviour
{
	public GameObject btnBack;
    public UILabel goldLabel;

    public UIGrid grid;
    public GameObject storeItem;
    public UIStoreDialog uiStoreDialog;

    private List<UIStoreItem> storeItemsList = new List<UIStoreItem>();

    /// <summary>
    /// Index into storeItemsList of the worn entry; it stays 0 when no entry matches the worn
    /// model.
    /// </summary>
    private int curChooseItemId;//当前选中
    private UIStoreItem _curUseStoreItem;//当前使用中

    // Use this for initialization
    void Start () {
        UIEventListener.Get(btnBack).onClick = BackOnClick;
        goldLabel.text = PlayerData.Instance.gold.ToString();

        PlayerData.Instance.OnRefreshPlayerPropCallback += OnRefreshPlayerProp;//刷新玩家属性回调
    }

    void OnEnable()
    {
        Singleton<MessageCenter>.Instance.addObserver(ProtoCode.ProtocolCommand.protobuf_UseItem, CallBack_Protobuf_UseItem);
    }

    void OnDisable()
    {
        if (Singleton<MessageCenter>.Instance != null)
        {
            Singleton<MessageCenter>.Instance.removeObserver(ProtoCode.ProtocolCommand.protobuf_UseItem, CallBack_Protobuf_UseItem);
        }
    }

    public void UseItem(UIStoreItem item)
    {
        // The reply carries no item, so the callback relies on this field; a second request before
        // the reply overwrites it. The callback clears it, so a reply to the dialog's own request
        // finds it empty.
        _curUseStoreItem = item;
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();

        C2SUseItem c2sMsg = new C2SUseItem();
        c2sMsg.itemID = _curUseStoreItem.shopInfoData.itemID;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_UseItem, c2sMsg);
    }

    private void CallBack_Protobuf_UseItem(byte[] _msgData)
    {
        // Stops the loading message before the guard, so it closes whether or not this screen sent
        // the request.
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();
        if (_curUseStoreItem == null)
        {
            return;
        }

        // Marks the previously worn item as not in use (itemType 0) before the new one becomes 1;
        // items missing from itemDict are left as they are.
        if (PlayerData.Instance.itemDict.ContainsKey(PlayerData.Instance.role_mine.modelID))
        {
            PlayerData.Instance.itemDict[PlayerData.Instance.role_mine.modelID].itemType = 0;
        }

        PlayerData.Instance.role_mine.modelID = _curUseStoreItem.shopInfoData.itemID;
        if (PlayerData.Instance.itemDict.ContainsKey(_curUseStoreItem.shopInfoData.itemID))
        {
            PlayerData.Instance.itemDict[_curUseStoreItem.shopInfoData.itemID].itemType = 1;
        }
        RefreshChooseItem(_curUseStoreItem.id);
        _curUseStoreItem = null;
    }

    //刷新玩家属性
    private void OnRefreshPlayerProp()
    {
        goldLabel.text = PlayerData.Instance.gold.ToString();
    }

    //清理掉所有的子对象
    void ClearAllGridElements()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed and the index
            // reaches every child.
            GameObject.Destroy(grid.transform.GetChild(i).gameObject);
        }
        grid.Reposition();
    }

    //初始化商城
    public void InitStoreData()
    {
        ClearAllGridElements();
        storeItemsList.Clear();

        // i is both the id handed to each entry and its index in storeItemsList, and
        // RefreshChooseItem relies on that.
        int i = 0;
        foreach (ShopInfoData data in Singleton<DataManager>.Instance.shopInfoDataList.dataList)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, storeItem.gameObject);
            go.SetActive(true);
            UIStoreItem item = go.GetComponent<UIStoreItem>();
            item.InitStoreItem(this, i, data);

            if(PlayerData.Instance.role_mine.modelID == data.itemID)
            {
                curChooseItemId = i;
            }

            item.gameObject.SetActive(true);
            storeItemsList.Add(item);

            i++;
        }

        // Lays the grid out on its next update.
        grid.repositionNow = true;
    }

    public void ShowStoreDialog(int id, ShopInfoData shopInfoData)
    { 
        uiStoreDialog.InitDialogInfo(this, id, shopInfoData);
        uiStoreDialog.gameObject.SetActive(true);
    }

    //刷新当前选中
    public void RefreshChooseItem(int id)
    {
        // Both entries re-read their state from PlayerData, so the itemType changes must already
        // be made, and storeItemsList must already be filled. For example, moving from index 2 to
        // index 5 redraws entries 2 and 5 and stores 5.
        if(curChooseItemId != id)
        {
            storeItemsList[curChooseItemId].SetItemState();
            storeItemsList[id].SetItemState();
            curChooseItemId = id;
        }
    }

    private void BackOnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.Main);
    }

    // Update is called once per frame
    void Update () {
	}

    void OnDestroy()
    {
        PlayerData.Instance.OnRefreshPlayerPropCallback -= OnRefreshPlayerProp;
    }
}
