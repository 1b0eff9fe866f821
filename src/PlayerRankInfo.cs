/*
 * Fills one row of labels with the local player's own ranking: nickname from PlayerData, rank,
 * playerVar, and the award amount looked up in DataManager's rankAwardList.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankInfo : MonoBehaviour
{
    public Text PlayerRankText;
    public Text PlayerNameText;
    public Text PlayerVarText;
    public Text PlayerAwardText;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetPlayerRankInfo(int playerRank, int playerVar, int index)
    {
        PlayerNameText.text = PlayerData.Instance.nickName;

        // A rank of zero or less counts as unranked. The label then shows the text held by its own
        // UGUILocalize component instead of a number.
        if (playerRank > 0)
        {
            PlayerRankText.text = playerRank.ToString();
        }
        else
        {
            PlayerRankText.text = PlayerRankText.gameObject.GetComponent<UGUILocalize>()._value;
        }
        PlayerVarText.text = playerVar.ToString();
        PlayerAwardText.text = Singleton<DataManager>.Instance.rankAwardList.GetAwardNum(index, playerRank).ToString();
    }
}
