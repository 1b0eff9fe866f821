/*
 * Maps level numbers to the experience cap of each level. ConvertData builds the rows, and
 * InitData indexes them by level for GetData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using EvroLio.Utils;
using Data;

[System.Serializable]
[DataFromJson(typeof(PlayerLevelDataList), jsonPath = @"Assets/Data/Raw/playerlevel.json", assetPath = @"Assets/Resources/Data/PlayerLevelDataList.asset")]
public class PlayerLevelData
{
	public int level;
	public int expMax;
}

public class PlayerLevelDataList : AssetData<PlayerLevelData>
{
	public Dictionary<int, PlayerLevelData> dataDict = new Dictionary<int, PlayerLevelData>();
	
	public void InitData()
	{
		for (int i = 0; i < dataList.Count; i++)
		{
			PlayerLevelData newData = dataList[i];
			dataDict.Add(newData.level, newData);
		}
	}
	
	/// <summary>
	/// The parameter is the level number; a missing level is logged and returns null.
	/// </summary>
	public PlayerLevelData GetData(int id)
	{
		if (dataDict.ContainsKey(id))
			return dataDict[id];
		else
		{
			Debug.LogError("[PlayerLevelData] Key not found" + id);
			return null;
		}
	}
	public override void ParseRawManual( string jsonString )
	{
		base.ParseRawManual( jsonString );
	}
	/// <summary>
	/// The JSON column id becomes level, and exp becomes expMax.
	/// </summary>
	protected override object ConvertData( object obj )
	{
		Hashtable data = obj as Hashtable;
		return new PlayerLevelData
		{
			level = (int)data[ "id" ],
			expMax = (int)data[ "exp" ]
		};
	}
}
