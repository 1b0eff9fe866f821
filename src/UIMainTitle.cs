using UnityEngine;
using UnityEngine.UI;
using ProtoCode;

public class UIMainTitle : MonoBehaviour
{
    public Button RankButton;
    public GameObject UIRank;
    // Use this for initialization
    void Start()
    {
        UIRank.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows the rank panel and hides this title bar.
    /// </summary>
    public void ClickRankButton()
    {
        UIRank.SetActive(true);
        gameObject.SetActive(false);
    }
}
