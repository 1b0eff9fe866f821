/*
 * Renders one leaderboard entry from a ProtoCode.RankInfo inside an EnhancedScroller list. Ranks 1
 * to 3 each get their own medal object and background with an empty rank label. Every other rank
 * uses the shared background and prints the number. Name, var and the award amount from
 * DataManager's rankAwardList are filled in for every rank.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class RankCell : EnhancedScrollerCellView
{
    public GameObject no1;
    public GameObject no2;
    public GameObject no3;
    public GameObject BGno1;
    public GameObject BGno2;
    public GameObject BGno3;
    public GameObject BGnoOther;
    public Text _name;
    public Text _rank;
    public Text _var;
    public Text _gold;

    public delegate void OnSelectDelegate(EnhancedScrollerCellView cell);

    public OnSelectDelegate selected;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetRankData(ProtoCode.RankInfo rank,int index)
    {
        // Each branch sets all seven medal and background objects. Whatever the cell showed
        // before, exactly one background stays active afterwards.
        if (rank.rank == 1)
        {
            // Cleared so the medal object alone marks the top three.
            _rank.text = string.Empty;
            no1.SetActive(true);
            no2.SetActive(false);
            no3.SetActive(false);

            BGno1.SetActive(true);
            BGno2.SetActive(false);
            BGno3.SetActive(false);
            BGnoOther.SetActive(false);
        }
        else if (rank.rank == 2)
        {
            _rank.text = string.Empty;
            no1.SetActive(false);
            no2.SetActive(true);
            no3.SetActive(false);

            BGno1.SetActive(false);
            BGno2.SetActive(true);
            BGno3.SetActive(false);
            BGnoOther.SetActive(false);
        }
        else if (rank.rank == 3)
        {
            _rank.text = string.Empty;
            no1.SetActive(false);
            no2.SetActive(false);
            no3.SetActive(true);

            BGno1.SetActive(false);
            BGno2.SetActive(false);
            BGno3.SetActive(true);
            BGnoOther.SetActive(false);
        }
        else
        {
            // Any rank outside 1–3 lands here, including 0 or negative values. For example, rank
            // 12 shows "12".
            no1.SetActive(false);
            no2.SetActive(false);
            no3.SetActive(false);
            _rank.text = rank.rank.ToString();


            BGno1.SetActive(false);
            BGno2.SetActive(false);
            BGno3.SetActive(false);
            BGnoOther.SetActive(true);
        }
        _name.text = rank.nickName;
        _var.text = rank.var.ToString();
        // Uses the same GetAwardNum(index, rank) lookup as PlayerRankInfo, so a list row and the
        // player's own row give the same amount for the same rank.
        _gold.text = Singleton<DataManager>.Instance.rankAwardList.GetAwardNum(index, rank.rank).ToString();
    }
}
