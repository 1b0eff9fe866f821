/*
 * A map pickup cell holding an ItemData, an id and a count. InitCellData stores these and spawns
 * the item's model as a child. When the local player enters the trigger, the cell is handed to
 * GameMain.SetWeaponIcon. On exit, the replace-icon flag is cleared on each UI button mapped from
 * itemData.pos.
 */
using UnityEngine;
using EvroLio;

public class MapCell : Photon.MonoBehaviour
{
    //装备ID
    public int id;

    //实体化配置
    public ItemData itemData;

    public int num;

    // Use this for initialization
    void Start () 
    {
    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// A plane through the target faces target.forward, and a ray is cast from this object along
    /// -target.forward. If the ray hits, this object looks at the hit point. If it is parallel or
    /// points away, it looks at the target itself.
    /// </summary>
    private void Rot(Transform target)
    {
        Plane xzPlane = new Plane(target.forward, target.position);
        float distance;
        Vector3 position = target.position;
        if (xzPlane.Raycast(new Ray(transform.position, -target.forward), out distance))
        {
            position = transform.position + (-target.forward * distance);
        }
        transform.LookAt(position, Vector3.up);
    }

    public void InitCellData(ItemData _itemData, int _id, int _num)
    {
        itemData = _itemData;
        id = _id;
        num = _num;
        // If the model fails to load as a GameObject, the data is still stored but no model is
        // shown.
        GameObject refItemObj = ResourceLoader.Load(itemData.modelItem) as GameObject;
        if (refItemObj != null)
        {
            GameObject itemObj = NGUITools.AddChild(this.gameObject, refItemObj);
            itemObj.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        PlayerActor playerActor = other.gameObject.GetComponent<PlayerActor>();
        if (playerActor != null && GameMain.Instance.localPlayerActor == playerActor)
            GameMain.Instance.SetWeaponIcon(this);
    }

    public void Dispose()
    {
        Destroy(this.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        PlayerActor playActor = other.gameObject.GetComponent<PlayerActor>();        
        if (playActor != null && GameMain.Instance.localPlayerActor == playActor)
        {            
            // pos is a comma-separated list of slot numbers, so "1,3" gives [1, 3]. int.Parse
            // throws on any non-numeric entry.
            int[] uiIDs = System.Array.ConvertAll<string, int>(itemData.pos.Split(','), s => int.Parse(s));
            foreach (var item in uiIDs)
            {
                // Each slot is mapped to its current icon id, and only buttons registered under
                // that id are updated.
                string iconID = GameMain.Instance.localPlayerActor.roleData.weaponIconStateDict[item];

                if (GameMain.Instance.localPlayerActor.roleData.uiButtonDict.ContainsKey(iconID))
                {
                    GameMain.Instance.localPlayerActor.roleData.uiButtonDict[iconID].SetReplaceIcon(false);
                }
            }
        }  
    }
}
