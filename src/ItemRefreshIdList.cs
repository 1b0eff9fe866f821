/*
 * Converts refresh-id rows into parallel arrays of group ids and weights, and indexes them by the
 * EnumRefreshID value. The group strings match ItemRefreshGroupData.groupId keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Data;
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(ItemRefreshIdList), jsonPath = @"Assets/Data/Raw/item_refresh.json", assetPath = @"Assets/Data/ItemRefreshId.asset")]
public class ItemRefreshIdData
{
	public EnumRefreshID id;
	public int size;
	public string[] group;
	public int[] weight;
}

public class ItemRefreshIdList : AssetData<ItemRefreshIdData>
{
	/// <summary>
	/// InitData fills this dictionary; it stays empty until that call.
	/// </summary>
	public Dictionary<EnumRefreshID, ItemRefreshIdData> itemRefreshIdDict = new Dictionary<EnumRefreshID, ItemRefreshIdData>();

	public void InitData()
	{
		for (int i = 0;  i < dataList.Count; i++)
		{
			ItemRefreshIdData itemRefreshIdData = dataList[i];
			itemRefreshIdDict.Add(itemRefreshIdData.id, itemRefreshIdData);
		}
	}

	public override void ParseRawManual( string jsonString )
	{
		base.ParseRawManual( jsonString );
	}

	/// <summary>
	/// Example: with size 3, this reads group1..group3 and weight1..weight3 into indexes 0..2. The
	/// id column is unboxed as an int, so it must decode as an integer.
	/// </summary>
	protected override object ConvertData( object go )
	{
		Hashtable data = go as Hashtable;
		ItemRefreshIdData refreshIdData = new ItemRefreshIdData();
		refreshIdData.id = (EnumRefreshID)data["id"];
		refreshIdData.size = (int)data["size"];
		refreshIdData.group = new string[refreshIdData.size];
		refreshIdData.weight = new int[refreshIdData.size];
		for (int i = 0; i < refreshIdData.size; i++)
		{
			refreshIdData.group[i] = data["group" + (i + 1)] as string;
			refreshIdData.weight[i] = (int)data["weight" + (i + 1)];
		}
		return refreshIdData;
	}
}
