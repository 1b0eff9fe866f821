/*
 * Switches the main menu among the title, store and rank panels by keeping exactly one of them
 * active.
 */
using UnityEngine;

using EvroLio.Utils;

public class UIManager :Singleton<UIManager>
{
    public UITitle uiTitle;
 	public UIStore uiStore;
    public GameObject uiRank;

    EnumUIType uiType = EnumUIType.Main;  

    /// <summary>
    /// A type that matches none of the three panels hides all of them. The store reloads its data
    /// each time it opens, and the main panel refreshes player properties.
    /// </summary>
    public void OpenUI(EnumUIType _uiType)
    {
        uiType = _uiType;

        uiTitle.gameObject.SetActive(uiType == EnumUIType.Main);
        uiTitle.model.gameObject.SetActive(uiType == EnumUIType.Main);
        uiStore.gameObject.SetActive(uiType == EnumUIType.Store);
        uiRank.gameObject.SetActive(uiType == EnumUIType.Rank);
        if (uiType == EnumUIType.Store)
        {
            uiStore.InitStoreData();
        }
        else if (uiType == EnumUIType.Main)
        {
            uiTitle.OnRefreshPlayerProp();
        }
    }

    // Use this for initialization
	void Start () 	{	}

	// Update is called once per frame
	void Update () 
    {
	}
}
