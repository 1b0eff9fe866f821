/*
 * Converts refresh-group rows, where items and weights are stored as numbered columns, into
 * arrays, and indexes the groups by groupId. The arrays stay parallel, with item[i] paired with
 * weight[i].
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Data;
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(ItemRefreshGroupList), jsonPath = @"Assets/Data/Raw/item_refresh_group.json", assetPath = @"Assets/Data/ItemRefreshGroup.asset")]
public class ItemRefreshGroupData
{
	public string groupId;
	public int size;
	public string[] item;
	public int[] weight;
}

public class ItemRefreshGroupList : AssetData<ItemRefreshGroupData>
{
	public Dictionary<string, ItemRefreshGroupData> itemRefreshGroupDict = new Dictionary<string, ItemRefreshGroupData>();

	public void InitData()
	{
		for (int i = 0;  i < dataList.Count; i++)
		{
			ItemRefreshGroupData itemRefreshGroupData = dataList[i];
			// A repeated groupId makes Add throw.
			itemRefreshGroupDict.Add(itemRefreshGroupData.groupId, itemRefreshGroupData);
		}
	}

	public override void ParseRawManual( string jsonString )
	{
		base.ParseRawManual( jsonString );
	}

	/// <summary>
	/// With size 2, this reads item1/weight1 into index 0 and item2/weight2 into index 1. A missing
	/// weight column makes the (int) cast throw.
	/// </summary>
	protected override object ConvertData( object go )
	{
		Hashtable data = go as Hashtable;
		ItemRefreshGroupData group = new ItemRefreshGroupData();
		group.groupId = data["groupId"] as string;
		group.size = (int)data["size"];
		group.item = new string[group.size];
		group.weight = new int[group.size];
		for (int i = 0; i < group.size; i++)
		{
			group.item[i] = data["item" + (i + 1)] as string;
			group.weight[i] = (int)data["weight" + (i + 1)];
		}
		return group;
	}
}
