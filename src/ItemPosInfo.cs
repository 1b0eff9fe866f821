using UnityEngine;

/// <summary>
/// Marks an item spawn point; the marker starts hidden.
/// </summary>
public class ItemPosInfo : MonoBehaviour
{
    //箭头、特效；位置信息
    public GameObject itemPosObj;

    //刷新点时对象隐藏
    public EnumRefreshID refreshID;

    // Use this for initialization
    void Start ()
    {
        itemPosObj.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
