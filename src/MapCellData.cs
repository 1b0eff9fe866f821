// An item to be placed on the map: cell id, item id and position.
using UnityEngine;

public class MapCellData {
	public int id;
	public string itemID;
	public Vector3 pos;
}
