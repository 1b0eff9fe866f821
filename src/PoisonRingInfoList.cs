/*
 * Holds the per-stage poison ring settings: timings, damage and radius. The list is queried by id
 * or by row count and has no dictionary.
 */
using UnityEngine;
using System.Collections;

using Data;
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(PoisonRingInfoList), jsonPath = @"Assets/Data/Raw/baneZone.json", assetPath = @"Assets/Data/PoisonRingInfo.asset")]
public class PoisonRingInfoData {
	public int id;
	public int motionlessTime;
	public int mobileTime;
	public int hurtTime;
	public int hurtValue;
	public int radius;
}

public class PoisonRingInfoList : AssetData<PoisonRingInfoData>
{
	public PoisonRingInfoList()
		: base()
	{
	}

	/// <summary>
	/// A linear scan that returns the first row with a matching id, or null when none matches.
	/// </summary>
	public PoisonRingInfoData GetPoisonRingInfoById(int id)
	{
		for (int i = 0;  i < dataList.Count; i++)
		{
			if (dataList[i].id == id)
				return dataList[i];
		}

		return null;
	}

	/// <summary>
	/// This is the number of rows, not the largest id, so it equals the ring count only when each
	/// ring has one row.
	/// </summary>
	public int MaxRing
	{
		get
		{
			return dataList.Count;
		}
	}

	public override void ParseRawManual( string jsonString )
	{
		base.ParseRawManual( jsonString );
	}

	protected override object ConvertData( object go )
	{
		Hashtable data = go as Hashtable;
		return new	PoisonRingInfoData
		{
			id = (int)data[ "id" ],
			motionlessTime = (int)data[ "motionlessTime" ],
			mobileTime = (int)data[ "mobileTime" ],
			hurtTime = (int)data[ "hurtTime" ],
			hurtValue = (int)data[ "hurtValue" ],
			radius = (int)data[ "radius" ]
		};
	}

}
