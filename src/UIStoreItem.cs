/*
 * One row of the store grid. InitStoreItem, which UIStore calls right after creating the row,
 * fills the icon, price and name from DataManager and sets the buttons. Clicking the row opens the
 * dialog, and the use button sends a use request; both go through the owning UIStore.
 */
using UnityEngine;
using EvroLio;
using ProtoCode;

public class UIStoreItem : MonoBehaviour
{
    public GameObject btnChooseYes;
    public GameObject btnChooseNo;
    public GameObject buyInfo;
    public UILabel nameLabel;
    public UILabel goldNum;
    public UITexture icon;

    public ShopInfoData shopInfoData;
    private UIStore uiStore;
    public int id;//在store总表的位置

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btnChooseYes).onClick = ChooseYesClick;
        UIEventListener.Get(btnChooseNo).onClick = ChooseNoClick;
        UIEventListener.Get(this.gameObject).onClick = itemClick;
    }

    public void InitStoreItem(UIStore target ,int id, ShopInfoData data)
    {
        uiStore = target;
        this.id = id;
        shopInfoData = data;
        icon.mainTexture = ResourceLoader.Load(Singleton<DataManager>.Instance.itemDataList.GetData(shopInfoData.itemID).icon) as Texture;
        goldNum.text = shopInfoData.price.ToString();
        nameLabel.text = Localization.Get(Singleton<DataManager>.Instance.itemDataList.GetData(shopInfoData.itemID).name);

        SetItemState();
    }

    //刷新自身按钮状态
    public void SetItemState()
    {
        //已购买
        if (PlayerData.Instance.itemDict.ContainsKey(shopInfoData.itemID))
        {
            // Three states: itemType 1 shows the in-use button, any other type shows the use
            // button, and an item missing from itemDict shows the price block. UIStore calls this
            // again on the old and new rows after a model swap.
            if (PlayerData.Instance.itemDict[shopInfoData.itemID].itemType == 1)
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

    //点击物品
    void itemClick(GameObject go)
    {
        uiStore.ShowStoreDialog(id, shopInfoData);
    }

    private void ChooseYesClick(GameObject go)
    {
        
    }

    private void ChooseNoClick(GameObject go)
    {
        // Passes the row itself so the reply handler in UIStore can read its item id and index.
        uiStore.UseItem(this);
    }

    // Update is called once per frame
    void Update ()
    {
	}
}
