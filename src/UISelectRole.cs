/*
 * Creates a new player's role: the name field starts with a suggested nickname, Play validates it
 * and sends a create-role request, and the server reply stores the role in PlayerData before
 * entering the game.
 */
using UnityEngine;
using UnityEngine.UI;
using ProtoCode;

public class UISelectRole : MonoBehaviour {

    public InputField playerName;
    public UIWelcome welcome;

	// Use this for initialization
	void Start () {
        RefreshNameOnClick();
        // Paired with the removeObserver in OnDestroy, so this panel's callback is unregistered
        // when the panel is destroyed.
        Singleton<MessageCenter>.Instance.addObserver(ProtocolCommand.protobuf_CreatRole, CreateRoleCallBack);
	}

    void OnDestroy()
    {
        Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_CreatRole, CreateRoleCallBack);
    }

    public void RefreshNameOnClick()
    {
        playerName.text = Singleton<DataManager>.Instance.nickNameDataList.GetNickName();
    }

    public void PlayOnClick()
    {
        // add Analytics
        AnalyticsWrapper.Instance.LogEvent("CreateRole", false);

        string nickName = playerName.text;
        // An invalid name sends nothing and shows nothing here; the loading message appears only
        // once a request goes out.
        if (Utils.ValidateNewplayerName(nickName))
        {
            Singleton<UIMessageBox>.Instance.ShowLoadingMessage();

            C2SCreatRole c2s = new C2SCreatRole();
            c2s.accountId = PlayerData.Instance.uid;
            c2s.nickName = nickName;

            SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_CreatRole, c2s);
        }
    }

    private void CreateRoleCallBack(byte[] msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();

        S2CCreatRole s2c = SocketManager.ProtoBuf_Deserialize<S2CCreatRole>(msgData);

        PlayerData.Instance.role_mine = s2c.roleInfo;
        // The nickname comes from the input field at reply time, not from the server reply.
        PlayerData.Instance.nickName = playerName.text;
        PlayerData.Instance.diamonds = 0;

        // add Analytics
        AnalyticsWrapper.Instance.LogEvent("CreatRoleSuccess", false);

        welcome.EnterGame();
    }
}
