using UnityEngine;

/// <summary>
/// Blocks bullets unless marked as air, which lets them pass.
/// </summary>
public class Wall : MonoBehaviour {

	public bool isAir;

	// Use this for initialization  
	void Start () {  
	
	}  
	
	// Update is called once per frame  
	void Update () {  
	
	}  
	
	void OnTriggerEnter (Collider other) {  
        if (!isAir)
        {
            Bullet bullet = other.transform.GetComponent<Bullet>();
            if (bullet != null)
            {
                // Any object with a Bullet component that enters is destroyed.
                Destroy(bullet.gameObject);
            }
        }
	}  
}  
