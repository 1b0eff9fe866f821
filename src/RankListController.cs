/*
 * Drives the ranking screen. Start registers MessageCenter callbacks for the rank-query and award
 * replies, makes this object the scroller's data delegate and requests ranking type 1. Each
 * request shows a loading message and sends a protobuf message through SocketManager. The query
 * reply hides the loading message, fills in the player info, award image, award button and
 * countdown, then swaps in the rank list and reloads the scroller, which reads the rows back
 * through GetNumberOfCells and GetCellView.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

public class RankListController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller rankListScroller;

    public RankCell rankCellPrefab;

    public GameObject todaywinButton;
    public GameObject todayDefeatButton;
    public GameObject weekwinButton;
    public GameObject weekDefeatButton;

    public GameObject awardImage;
    public GameObject cantAwardImage;
    public GameObject awardButton;
    public GameObject cantAwardButton;
    public GameObject arlreadyAward;
    public GameObject playerRankInfo;

	public GameObject rankAwardImage;
	public GameObject rankAwardButton;

    public GameObject wintext;
    public GameObject defeat;
    public GameObject yestodaytext;
    public GameObject lastweektext;

    public Text countDownText;

    public RankCountDown rankCountDown;

    private List<ProtoCode.RankInfo> rankInfoList = new List<ProtoCode.RankInfo>();

    /// <summary>
    /// Currently selected ranking type, 1 to 4, set by the tab buttons; it is sent with award
    /// requests and passed to rows and player info so they show data for that type.
    /// </summary>
    public int index  = 1;

    // Use this for initialization
    void Start()
    {
        Debug.LogError("GetRankData:" );
        Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_QueryRank, CallBack_Protobuf_QueryRank);
        Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_GetRankAward, CallBack_Protobuf_GetRankAward);
        // Set before the first reply arrives, so that ReloadData asks this object for the row
        // count and the views.
        rankListScroller.Delegate = this;
        GetRankData(1);
    }

    void GetRankAward(int type)
    {
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
        ProtoCode.C2SGetRankAward msg = new ProtoCode.C2SGetRankAward();
        msg.type = type;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetRankAward, msg);
    }

    void GetRankData(int type)
    {
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
        ProtoCode.C2SQueryRank msg = new ProtoCode.C2SQueryRank();
        msg.type = type;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_QueryRank, msg);
    }

    void OnDestroy()
    {
        // Removing the observers stops the message center from calling back into this destroyed
        // component.
        if (Singleton<MessageCenter>.Instance != null)
        {
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_QueryRank, CallBack_Protobuf_QueryRank);
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_GetRankAward, CallBack_Protobuf_GetRankAward);
        }
    }

    void CallBack_Protobuf_GetRankAward(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();
        rankAwardButton.GetComponent<RankAwardButton>().CallBackRankAwardButton();
    }

    void CallBack_Protobuf_QueryRank(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();
        ProtoCode.S2CQueryRank reply = SocketManager.ProtoBuf_Deserialize<ProtoCode.S2CQueryRank>(_msgData);
        playerRankInfo.GetComponent<PlayerRankInfo>().SetPlayerRankInfo(reply.rank, reply.var, index);
        rankAwardImage.GetComponent<RankAwardImage>().SetRankAwardImage(reply.lastRank, reply.awardState);
        rankAwardButton.GetComponent<RankAwardButton>().SetRankAwardButton(reply.lastRank, reply.awardState);
        rankCountDown.setCountDownText(reply.resetTime);
        // The list is replaced rather than merged, so after a tab switch only the newly requested
        // ranking is shown.
        rankInfoList = reply.ranksInfos;
        rankListScroller.ReloadData();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CellOnSelected(EnhancedScrollerCellView cell)
    {
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // The row count follows the latest reply; before any reply arrives the list is empty and
        // no rows are drawn.
        return rankInfoList.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row is a fixed 50 units tall.
        return 50f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The scroller returns either a recycled or a new instance of the prefab, so SetRankData
        // must set every shown field on each call.
        RankCell cellView = scroller.GetCellView(rankCellPrefab) as RankCell;
        cellView.selected = CellOnSelected;

        cellView.SetRankData(rankInfoList[dataIndex],index);

        return cellView;
    }
    public void OnClickIndexButton(int i)
    {
        index = i;
        GetRankData(i);
        // Types 1 and 3 show the win heading and types 2 and 4 the defeat heading; types 1 and 2
        // pair with the yesterday label and types 3 and 4 with the last-week label. Any other
        // value falls into the defeat and last-week branches.
        if(i == 1 || i == 3)
        {
            wintext.SetActive(true);
            defeat.SetActive(false);

        }
        else
        {
            wintext.SetActive(false);
            defeat.SetActive(true);
        }
        if(i == 1 || i == 2)
        {
            yestodaytext.SetActive(true);
            lastweektext.SetActive(false);
        }
        else
        {
            yestodaytext.SetActive(false);
            lastweektext.SetActive(true);
        }
    }

    public void OnClickAwardButton()
    {
        // Claims the award for the currently selected ranking type.
        GetRankAward(index);
    }

	public void OnClickBack()
	{
		Singleton<UIManager>.Instance.OpenUI(EnumUIType.Main);
	}
}
