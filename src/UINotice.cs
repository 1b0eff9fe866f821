/*
 * Fills the notice panel from ServerManager's notice title and text on start; closing it hides the
 * panel and starts the welcome screen's auto-login.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotice : MonoBehaviour {

    public Text Title;
    public Text NoticeContent;

    public UIWelcome welcome;

	// Use this for initialization
	void Start () {
        NoticeContent.text = ServerManager.serverNoticeContent;
        Title.text = ServerManager.serverNoticeTitle;
	}

    public void ClickCloseButton()
    {
        gameObject.SetActive(false);

        welcome.AutoLogin();
    }
}
