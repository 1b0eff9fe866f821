// Host builder of the Login scene: UIWelcome with its force-update, notice and role-creation screens, buttons wired as in the inspector.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterLogin()
	{
		// The builder creates VersionUpdate, Notice and SelectRole with Node's third argument
		// false. Their Close, Refresh and Play buttons get listeners here in code, so nothing else
		// has to hook them up.
		Engine.RegisterScene("Login", () =>
		{
			var welcome = Node("Login").AddComponent<UIWelcome>();
			var update = welcome.versionUpdate = Node("VersionUpdate", welcome.gameObject, false).AddComponent<UIVersionUpdate>();
			update.btnGoogle = Node("Google", update.gameObject);
			var notice = welcome.notice = Node("Notice", welcome.gameObject, false).AddComponent<UINotice>();
			// Notice and SelectRole each hold a reference back to the UIWelcome that owns them,
			// set right after the component is added.
			notice.welcome = welcome;
			notice.Title = Node("Title", notice.gameObject).AddComponent<Text>();
			notice.NoticeContent = Node("Content", notice.gameObject).AddComponent<Text>();
			Node("Close", notice.gameObject).AddComponent<Button>().onClick.AddListener(notice.ClickCloseButton);
			var select = welcome.selectRole = Node("SelectRole", welcome.gameObject, false).AddComponent<UISelectRole>();
			select.welcome = welcome;
			select.playerName = Node("Name", select.gameObject).AddComponent<InputField>();
			Node("Refresh", select.gameObject).AddComponent<Button>().onClick.AddListener(select.RefreshNameOnClick);
			Node("Play", select.gameObject).AddComponent<Button>().onClick.AddListener(select.PlayOnClick);
		});
	}
}
