// Login screen flow: force update or notice first, then account login, the game server link, role creation or entry.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using EvroLio.Utils;

public class UIWelcome : MonoBehaviour {
	public UIVersionUpdate versionUpdate;
	public UINotice notice;
	public UISelectRole selectRole;

	void Start() {
		if (ServerManager.s_needForceUpdate) {
			versionUpdate.gameObject.SetActive(true);
		} else if (ServerManager.showNotice) {
			notice.gameObject.SetActive(true);
		} else {
			AutoLogin();
		}
	}

	void OnDestroy() {
		if (Singleton<MessageCenter>.Instance != null) {
			Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_EnterGame, OnEnterGame);
		}
	}

	// Signs in to the account server with the stored uid (a new account when empty), then links to the game server.
	public void AutoLogin() {
		Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
		HttpManager.Instance.Request("?uid=" + Uri.EscapeDataString(PlayerPrefs.GetString("uid")), OnLogin);
	}

	// Reply: {"uid":"..."} plus "role":{"roleID","modelID","nickName","props":[...]} once the account has a role.
	private void OnLogin(string reply) {
		Singleton<UIMessageBox>.Instance.StopLoadingMessage();
		Hashtable ht = reply == null ? null : FCJson.jsonDecode(reply) as Hashtable;
		if (ht != null) {
			PlayerData.Instance.uid = ht["uid"] as string;
			PlayerPrefs.SetString("uid", PlayerData.Instance.uid);
			SocketManager.Instance.Connect();
		}
		if (ht == null || !SocketManager.Instance.IsConnceted) {
			Singleton<UIMessageBox>.Instance.ShowMessageContent(Localization.Get("IDS_DES_CONNECTION_TIMEOUT"));
			return;
		}
		Hashtable role = ht["role"] as Hashtable;
		if (role == null) {
			selectRole.gameObject.SetActive(true);
			return;
		}
		ProtoCode.RoleInfo info = new ProtoCode.RoleInfo();
		info.roleID = (int)role["roleID"];
		info.modelID = role["modelID"] as string;
		foreach (object v in role["props"] as ArrayList) {
			info.props.Add((int)v);
		}
		PlayerData.Instance.role_mine = info;
		PlayerData.Instance.nickName = role["nickName"] as string;
		EnterGame();
	}

	// Enters the game with PlayerData's role; the reply opens the title scene.
	public void EnterGame() {
		selectRole.gameObject.SetActive(false);
		Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_EnterGame, OnEnterGame);
		Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
		ProtoCode.C2SEnterGame msg = new ProtoCode.C2SEnterGame();
		msg.roleId = PlayerData.Instance.role_mine.roleID;
		SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_EnterGame, msg);
	}

	private void OnEnterGame(byte[] data) {
		Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_EnterGame, OnEnterGame);
		SceneManager.LoadScene("Title_NGUI");
	}
}
