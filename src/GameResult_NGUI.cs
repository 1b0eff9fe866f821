// End-of-match panel: win or loss, the player's place, kills and killer; its close button returns to the title.
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameResult_NGUI : MonoBehaviour {
	public UILabel titleLabel;
	public UILabel rankLabel;
	public UILabel killLabel;
	public UILabel killerLabel;
	public GameObject btnClose;

	void Awake() {
		// Awake sets onClick with =, replacing any earlier handler. btnClose must already be
		// assigned, which the Map builder does while the panel is inactive.
		UIEventListener.Get(btnClose).onClick = OnClickClose;
	}

	public void InitGameResult(bool isWin, int rank, int killNum, int maxPlayerNum, string killName) {
		titleLabel.text = Localization.Get(isWin ? "IDS_DES_WINNER" : "IDS_DES_GAME_OVER");
		// A third place in a room of ten reads "#3/10".
		rankLabel.text = "#" + rank + "/" + maxPlayerNum;
		killLabel.text = killNum.ToString();
		killerLabel.text = killName;
		// The killer's name is shown only for a loss with a non-empty name.
		killerLabel.gameObject.SetActive(!isWin && !string.IsNullOrEmpty(killName));
	}

	private void OnClickClose(GameObject go) {
		GameMain.Instance.ResetGame();
		// The Photon room is left only outside AI mode and only while one is joined. The game is
		// reset before the title scene loads in either case.
		if (!PlayerData.Instance.isAIModel && PhotonNetwork.room != null) {
			PhotonNetwork.LeaveRoom();
		}
		SceneManager.LoadScene("Title_NGUI");
	}
}
