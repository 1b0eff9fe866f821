// Row of shop.json: one store entry, the item it sells and its gold price.
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(ShopInfoDataList), jsonPath = @"Assets/Data/Raw/shop.json", assetPath = @"Assets/Data/ShopInfoDataList.asset")]
public class ShopInfoData {
	public int id;
	public string itemID;
	public int price;
}
