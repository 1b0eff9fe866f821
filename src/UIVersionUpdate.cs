using UnityEngine;
using EvroLio;

/// <summary>
/// Force-update screen; the button opens the update URL supplied by the server.
/// </summary>
public class UIVersionUpdate : MonoBehaviour 
{
    public GameObject btnGoogle;

    // Use this for initialization
    void Start ()
    {
        UIEventListener.Get(btnGoogle).onClick = OnGoogleClick;
    }

    void OnGoogleClick(GameObject go)
    {
        Application.OpenURL(ServerManager.s_forceUpdateUrl);
    }
	// Update is called once per frame
	void Update ()
    {
	}
}
