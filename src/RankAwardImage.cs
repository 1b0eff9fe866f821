/*
 * Switches the award panel between a ranked and an unranked look and writes the rank label for
 * ranked players.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankAwardImage : MonoBehaviour
{
    public GameObject AwardImage;
    public GameObject CantAwardImage;
    public Text awardranktext;
    public Text cantawardranktext;
    public GameObject noaward;
    public GameObject hadaward;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetRankAwardImage(int rank,int awardstate)
    {
        // A positive rank shows AwardImage and hadaward. Zero or negative shows CantAwardImage and
        // noaward.
        if (rank > 0)
        {
            AwardImage.SetActive(true);
            CantAwardImage.SetActive(false);
            noaward.SetActive(false);
            hadaward.SetActive(true);
        }
        else
        {
            noaward.SetActive(true);
            hadaward.SetActive(false);
            AwardImage.SetActive(false);
            CantAwardImage.SetActive(true);
        }
        // Only a positive rank updates awardranktext; for example, rank 7 gives "No.7". Otherwise
        // the label keeps its previous text.
        if (rank > 0)
        {
            awardranktext.text = "No." + rank.ToString();
        }
    }

    public void CallBackRankAwardImage()
    {
    }
}
