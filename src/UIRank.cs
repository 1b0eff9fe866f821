/*
 * Rank panel whose close button hides itself and shows UIMain again; InitRankData only writes a
 * log line.
 */
using UnityEngine;

public class UIRank : MonoBehaviour {
    public GameObject UIMain;
    void Start() {

    }

    void Update() {

    }

    public void InitRankData() {
        Debug.Log("1");
    }

    public void ClickCloseButton() {
        this.gameObject.SetActive(false);
        UIMain.SetActive(true);
    }
}
