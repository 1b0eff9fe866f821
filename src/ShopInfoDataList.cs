// Store table, listed in store order.
using Data;

public class ShopInfoDataList : AssetData<ShopInfoData> {
}
