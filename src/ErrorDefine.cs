/*
 * Pairs a numeric error code with a localization key and returns the localized text for that key
 * through Localization.Get.
 */
using UnityEngine;
using EvroLio.Utils;
 

[System.Serializable]
[DataFromJson(typeof(ErrorDefineList), jsonPath = @"Assets/Data/Raw/error.json", assetPath = @"Assets/Data/ErrorDefineList.asset")]
public class ErrorDefine
{
	public int errorCode;
	public string ids;
	
	public ErrorDefine(int code, string ids)
	{
		this.errorCode = code;
		this.ids = ids;
	}
	
	// Localized result
	public string ToLocalization()
	{
		return Localization.Get(ids);
	}
}
