/*
 * A minimap that maps world x/z to local x/y shifted by 200 units. The player marker follows the
 * local player each frame. Once SetRingDot has been called, the big ring also tracks the
 * PoisonRingManager big marker's live position and scale, while the small ring stays where it was
 * set.
 */
using UnityEngine;

public class SmallMap : MonoBehaviour {

    public GameObject player;//玩家自己
    public GameObject smallRing;//毒圈
    public GameObject bigRing;//毒圈

    private bool isPoison;

	// Use this for initialization
	void Start () {
	
	}
    public void SetRingDot(Vector3 sPos, Vector3 bPos, int sRadius, int bRadius)
    {
        smallRing.transform.localScale = new Vector3(sRadius, sRadius, 0);
        // World (250, 0, 180) maps to local (50, -20, 0). The z scale is 0 to keep the rings flat.
        smallRing.transform.localPosition = new Vector3(sPos.x - 200f, sPos.z - 200f, 0);
        bigRing.transform.localScale = new Vector3(bRadius, bRadius, 0);
        bigRing.transform.localPosition = new Vector3(bPos.x - 200f, bPos.z - 200f, 0);
        isPoison = true;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (GameMain.Instance.localPlayerActor != null)
        {
            player.transform.localPosition = new Vector3(GameMain.Instance.localPlayerActor.transform.position.x - 200f, GameMain.Instance.localPlayerActor.transform.position.z - 200f, 0);
        }

        // isPoison is set only by SetRingDot, so before the first stage the big ring does not
        // follow the manager.
        if (isPoison)
        {
            bigRing.transform.localPosition = new Vector3(Singleton<PoisonRingManager>.Instance.bPosSpr.transform.position.x - 200f, Singleton<PoisonRingManager>.Instance.bPosSpr.transform.position.z - 200f, 0);
            bigRing.transform.localScale = new Vector3(Singleton<PoisonRingManager>.Instance.CurScale, Singleton<PoisonRingManager>.Instance.CurScale, 0);
        }
	}   
}
