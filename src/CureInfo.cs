/*
 * Runs a timed healing-potion channel for the local player. StartCure arms a countdown, and Update
 * then advances it each frame, refreshing the label and slider. In the last 0.3 s Update switches
 * the actor to the cure-end action. At zero it returns the actor to idle and applies the potion
 * through SupplyBlood. InterruptionSupply stops the countdown and hides the panel without
 * consuming a potion.
 */
using UnityEngine;

public class CureInfo : MonoBehaviour {   

    public UILabel timeLabel;
    public UISlider slider;

    private float elapsedTime;
    private float cdTime;
    private float countDownTime;

    public bool isRunning;
    private bool isPlayCure;

    // Use this for initialization
    void Start () {
	
	}	

    /// <summary>
    /// Update does nothing until this sets isRunning. cdTime stays fixed as the slider divisor,
    /// while countDownTime counts down toward zero.
    /// </summary>
    public void StartCure(float time)
    {
        elapsedTime = 0;
        cdTime = time;
        countDownTime = time;
        isRunning = true;
        isPlayCure = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (isRunning)
        {
            elapsedTime += Time.deltaTime;
            countDownTime -= Time.deltaTime;
            // The countdown is clamped to zero so the label never shows a negative time on the
            // finishing frame.
            if (countDownTime <= 0)
            {
                isRunning = false;
                countDownTime = 0;
                GameMain.Instance.localPlayerActor.actor.SetAction(EnumRoleAction.IDLE);
                SupplyBlood();
            }
            // The label shows two decimals, so a remaining 1.234 s is shown as "1.23s".
            timeLabel.text = System.Convert.ToDecimal(countDownTime).ToString("f2") + "s";
            // The slider fills from 0 to 1, so 1.5 s elapsed of a 3 s cure gives 0.5.
            slider.value = elapsedTime / cdTime;
            // isPlayCure makes the cure-end action fire only once per cure.
            if (!isPlayCure && countDownTime <= 0.3f)
            {
                isPlayCure = true;
                GameMain.Instance.localPlayerActor.actor.SetAction(EnumRoleAction.CURE_END);
            }
        }
	}

    public void InterruptionSupply()
    {
        isRunning = false;
        GameMain.Instance.HideCureInfo();
    }

    //恢复生命值
    public void SupplyBlood()
    {
        // One potion is consumed: its count is decremented, the button label is refreshed and the
        // panel is hidden before the heal is applied.
        ItemData itemData = Singleton<DataManager>.Instance.itemDataList.itemDict["potion_hp_1"];
        GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemData.id]--;        
        GameMain.Instance.localPlayerActor.roleData.uiButtonDict[itemData.id].RefreshNum(GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemData.id]);
        GameMain.Instance.HideCureInfo();

        // The heal adds var1 and then clamps to the global "hp" config. With Hp 80, var1 30 and a
        // cap of 100, the result is 100.
        GameMain.Instance.localPlayerActor.roleData.propDict[RolePropKey.Hp] += itemData.var1;
        GameMain.Instance.UMSetCurUseWeaponData(itemData.id + "use_sucessful");
        if (GameMain.Instance.localPlayerActor.roleData.propDict[RolePropKey.Hp] > Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("hp"))
        {
            GameMain.Instance.localPlayerActor.roleData.propDict[RolePropKey.Hp] = (int)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("hp");
        }
        GameMain.Instance.localPlayerActor.roleInfo.RefreshHp(GameMain.Instance.localPlayerActor.roleData.propDict[RolePropKey.Hp]);
        Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX("Audio/sfx/eat_hp_potion");//吃药声音

        // When the last potion is used, the item's weapon data is cleared.
        if (GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemData.id] <= 0)
        {
            GameMain.Instance.ClearWeaponData(itemData.id, 7);
        }
    }

   
}
