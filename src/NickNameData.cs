/*
 * Row shape for nickname data: id, sex, and English prefix and suffix parts, stored in a list
 * asset.
 */
using UnityEngine;
using EvroLio.Utils;

[System.Serializable]
[DataFromJson( typeof( NickNameDataList ), jsonPath = @"Assets/Data/Raw/nickname.json", assetPath = @"Assets/Data/NickNameDataList.asset" )]
public class NickNameData
{
    public int id;
    public int sex;
    public string prefixEn;
    public string suffixEn;
}
