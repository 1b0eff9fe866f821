/*
 * Defines the item row and a list that converts raw hashtable rows into ItemData and indexes them
 * by id. ConvertData runs per raw row during parsing, and InitData must then run once so that
 * GetData can find items.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using Data;
using EvroLio.Utils;
using System;
[System.Serializable]
[DataFromJson(typeof(ItemDataList), jsonPath = @"Assets/Data/Raw/item.json", assetPath = @"Assets/Data/Item.asset")]
public class ItemData
{
	public string id;
    public EnumItemType type;   
    public string pos;                  //UI显示的栏位
    public string name;                 //名称（暂时没有用）
    public string desc;                 //描述
    public string icon;                 //图标
    public string model;                //模型(只有人物模型用)
    public string model_women;          //模型(只有人物模型用,女性)
    public string modelItem;            //模型(GroundModel界面用)
    public int stack;                    //最大叠加数
    public int var1;                    //参数1
    public string var2;                 //参数2
    public int var3;                    //参数3
}

public class ItemDataList : AssetData<ItemData>
{
    public Dictionary<string, ItemData> itemDict = new Dictionary<string, ItemData>();

    /// <summary>
    /// Calling this a second time re-adds the same ids, and Dictionary.Add throws on a duplicate
    /// key.
    /// </summary>
    public void InitData()
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            ItemData itemData = dataList[i];
			itemDict.Add(itemData.id, itemData);
        }
    }

    /// <summary>
    /// An unknown id is logged and returns null, so callers must check for null.
    /// </summary>
    public ItemData GetData(string id)
    {
        if (itemDict.ContainsKey(id))
            return itemDict[id];
        else
        {
            Debug.LogError("dataDict not Contains" + id + "Key");
            return null;
        }
    }

    public override void ParseRawManual(string jsonString)
    {
        base.ParseRawManual(jsonString);
    }

    /// <summary>
    /// The JSON keys differ from the field names: itemId becomes id, description becomes desc, and
    /// instance becomes modelItem. The (int) and enum casts unbox the values, so those columns must
    /// decode as ints or the cast throws.
    /// </summary>
    protected override object ConvertData(object go)
    {
        Hashtable data = go as Hashtable;
        return new ItemData
        {
            id = data["itemId"] as string,
            type = (EnumItemType)data["type"],
            pos = data["pos"] as string,
            name = data["name"] as string,
            desc = data["description"] as string,
            icon = data["icon"] as string,
            model = data["model"] as string,
            model_women = data["model_women"] as string,
            modelItem = data["instance"] as string,
            stack = (int)data["stack"],
            var1 = (int)data["var1"],
            var2 = data["var2"] as string,
            var3 = (int)data["var3"]
        };
    }
}
