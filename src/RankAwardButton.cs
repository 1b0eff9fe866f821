/*
 * Shows one of three award states at a time: unavailable, claimable, or already claimed. Start
 * resets to unavailable, SetRankAwardButton chooses from rank and awardstate, and
 * CallBackRankAwardButton switches to claimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankAwardButton : MonoBehaviour
{

    public GameObject AwardButton;
    public GameObject CantAwardButton;
    public GameObject ArlreadyAward;
    	// Use this for initialization
	void Start () {
        CantAwardButton.SetActive(true);
        AwardButton.SetActive(false);
        ArlreadyAward.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetRankAwardButton(int rank,int awardstate)
    {
        // Only these three cases change anything. A negative rank, or a positive rank with
        // awardstate other than 0 or 1, leaves all three objects as they were.
        if (rank == 0)
        {
            CantAwardButton.SetActive(true);
            AwardButton.SetActive(false);
            ArlreadyAward.SetActive(false);
        }
        else if(rank > 0 && awardstate == 1)
        {
            CantAwardButton.SetActive(false);
            AwardButton.SetActive(true);
            ArlreadyAward.SetActive(false);
        }
        else if (rank > 0 && awardstate == 0)
        {
            CantAwardButton.SetActive(false);
            AwardButton.SetActive(false);
            ArlreadyAward.SetActive(true);
        }
    }

    public void CallBackRankAwardButton()
    {
        // Makes the same switch as the awardstate 0 branch, without needing a rank.
        CantAwardButton.SetActive(false);
        AwardButton.SetActive(false);
        ArlreadyAward.SetActive(true);
    }
}
