// Item refresh point id of the item_refresh table; any int from the data.
public enum EnumRefreshID {
}
