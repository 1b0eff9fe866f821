/*
 * Shows a lobby countdown and a back button. InitInfoData sets the seconds and starts counting.
 * While the lobby is enabled, the one-second timer event lowers the count and redraws it, stopping
 * at 0. The back button stops the counting and calls CloseLobbyCallback if one is set.
 */
using UnityEngine;

public class UILobby : MonoBehaviour {

    public UILabel needWaitTimeLabel;
    public CommonDelegate.DelegateVoid_Void CloseLobbyCallback;
    /// <summary>
    /// 离开游戏按钮
    /// </summary>
    public GameObject btnBack;

    private int waitTime;

    private bool isOpen;

    void Start() {
        UIEventListener.Get(btnBack).onClick = OnBackClick;
    }

    void OnEnable() {
        // Subscribing in OnEnable and removing in OnDisable keeps a hidden lobby off the timer
        // event.
        Singleton<TimerManager>.Instance.OnTimerBySecond += OnTimerBySecond;
    }

    void OnDisable() {
        Singleton<TimerManager>.Instance.OnTimerBySecond -= OnTimerBySecond;
    }

    public void InitInfoData(int time) {
        waitTime = time;
        needWaitTimeLabel.text = string.Format(Localization.Get("IDS_DES_COUNTDOWN"), Utils.GetTimeStr(waitTime));
        isOpen = true;
    }

    private void OnBackClick(GameObject go) {
        isOpen = false;
        if (CloseLobbyCallback != null) {
            CloseLobbyCallback();
        }
    }

    private void OnTimerBySecond() {
        if (!isOpen) {
            return;
        }
        waitTime -= 1;
        if (waitTime <= 0) {
            waitTime = 0;
        }
        needWaitTimeLabel.text = string.Format(Localization.Get("IDS_DES_COUNTDOWN"), Utils.GetTimeStr(waitTime));
    }

    void Update() {

    }
}
