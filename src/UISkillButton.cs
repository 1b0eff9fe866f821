/*
 * Drives one skill or item slot of the battle HUD. InitSkillInfo reads the item table, positions
 * the slot and chooses between two modes. In joystick mode, press, hold and release on the skill
 * joystick aim and fire; in tap mode, only the health potion reacts. On release the skill fires
 * unless the touch ends in the cancel area. The item count is then reduced and a cooldown sprite
 * drains in Update. A separate replace flow stores a ground pickup through SetReplaceWeaponInfo.
 * When its icon is clicked, the pickup is swapped into this slot and the old item is dropped.
 */
using UnityEngine;

public class UISkillButton : MonoBehaviour
{
    public GameObject button;
    public UISprite btnBG;
    public UISprite cdSpr;
    public UILabel label;

    public GameObject btnReplace;//替换武器按钮

    /// <summary>
    /// Cooldown length in seconds used by Update. It stays at 0.1 unless the item is of Skill type,
    /// whose cooldown comes from the skill table.
    /// </summary>
    private EvroLio.RuntimeDataProtection.EncryptFloat countDownTime = 0.1f;
    private bool isCDing = false;

    /// <summary>
    /// Denominator of the count label: the given maximum, or var1 for Armor items.
    /// </summary>
    private EvroLio.RuntimeDataProtection.EncryptInt maxNum = 0;

    private bool isJoystick = false;
    public Joystick joystick;

    public string itemId;

    /// <summary>
    /// Slot index, used as the key in weaponIconStateDict and passed to ClearWeaponData.
    /// </summary>
    private EvroLio.RuntimeDataProtection.EncryptInt pos = 0;

    /// <summary>
    /// Pending pickup state written by SetReplaceWeaponInfo. OnClickReplace reads it, so it must be
    /// set before the replace icon is clicked.
    /// </summary>
    private string replaceId;
    private EvroLio.RuntimeDataProtection.EncryptInt replaceNum;
    private MapCell replaceMapCell;

    /// <summary>
    /// True from a press accepted by this button until the end of the joystick move; the hold and
    /// move handlers ignore input otherwise.
    /// </summary>
    private bool isPress = false;

    private void Start()
    {
        cdSpr.fillAmount = 0;
        UIEventListener.Get(btnReplace).onClick = OnClickReplace;
        // The replace icon starts hidden and is shown only by SetReplaceWeaponInfo.
        SetReplaceIcon(false);
    }

    private void AddJoystickListener()
    {
        joystick.OnSkillJoystickPress += OnJoystickPress;
        joystick.OnSkillJoystickMoveStart += OnJoystickMoveStart;
        joystick.OnSkillJoystickHolding += OnJoystickHolding;
        joystick.OnSkillJoystickMoveEnd += OnJoystickMoveEnd;
    }
    private void RemoveJoystickListener()
    {
        joystick.OnSkillJoystickPress -= OnJoystickPress;
        joystick.OnSkillJoystickMoveStart -= OnJoystickMoveStart;
        joystick.OnSkillJoystickHolding -= OnJoystickHolding;
        joystick.OnSkillJoystickMoveEnd -= OnJoystickMoveEnd;
    }

    private void ResetSkillInfo()
    {
        // Repeats the item-table lookups of InitSkillInfo for the pending pickup, but leaves slot,
        // mode and label visibility unchanged. maxNum takes stack unless the item is Armor.
        itemId = replaceMapCell.itemData.id;

        if (Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].type == EnumItemType.Skill)
        {
            int skillId = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var1;
            countDownTime = Singleton<DataManager>.Instance.skillInfoList.GetData(skillId).coolDown;
        }
        maxNum = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].stack;
        if (Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].type == EnumItemType.Armor)
        {
            maxNum = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var1;
        }

        btnBG.spriteName = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].icon;
    }

    public void InitSkillInfo(string id, Vector3 position, int _maxNum, int _pos, bool _isJoystick = true)
    {
        itemId = id;
        pos = _pos;
        if (Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].type == EnumItemType.Skill)
        {
            int skillId = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var1;
            countDownTime = Singleton<DataManager>.Instance.skillInfoList.GetData(skillId).coolDown;
            // A var2 of -1 marks an item without a count. Its label is hidden here, and
            // IsCanAttack then consumes nothing.
            if (float.Parse(Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var2) == -1)
            {
                label.gameObject.SetActive(false);
            }
        }

        isJoystick = _isJoystick;
        maxNum = _maxNum;
        if (Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].type == EnumItemType.Armor)
        {
            maxNum = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var1;
        }
        btnBG.spriteName = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].icon;

        // Slots 4, 5 and 7 draw their icon at 90 percent scale.
        if (pos == 4 || pos == 5 || pos == 7)
        {
            btnBG.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }

        button.transform.localPosition = position;
        // Button and joystick share the position, but only one is active. Joystick mode disables
        // the button collider so taps do not reach it; tap mode hides the joystick.
        joystick.transform.localPosition = position;
        if (isJoystick)
        {
            // isJoystick is remembered so that OnDestroy unsubscribes only what was subscribed.
            AddJoystickListener();
            button.GetComponent<BoxCollider>().enabled = false;
            joystick.gameObject.SetActive(true);
        }
        else
        {
            button.GetComponent<BoxCollider>().enabled = true;
            UIEventListener.Get(button).onClick = OnClickSKill;
            joystick.gameObject.SetActive(false);
        }
    }

    private void OnClickSKill(GameObject go)
    {
        // Tap mode acts only on potion_hp_1 with a positive count, and not while a supply is in
        // progress. var2 is passed to ShowCureInfo as a float.
        if (itemId == "potion_hp_1" && (int)GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemId] > 0)
        {
            if (GameMain.Instance.IsSupplying())
                return;
            
            GameMain.Instance.UMSetCurUseWeaponData(itemId);
            GameMain.Instance.ShowCureInfo(itemId, float.Parse(Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var2));
        }
    }

    private void OnClickReplace(GameObject go)
    {
        // Picking up a non-armor item the player already holds only hides the icon and swaps
        // nothing. Armor always goes through.
        if (Singleton<DataManager>.Instance.itemDataList.GetData(replaceMapCell.itemData.id).type != EnumItemType.Armor
        && GameMain.Instance.localPlayerActor.roleData.itemNumDict.ContainsKey(replaceMapCell.itemData.id))
        {
            SetReplaceIcon(false);
            return;
        }

        // ResetSkillInfo runs first so that maxNum is current when RefreshNum formats the label.
        ResetSkillInfo();
        RefreshNum(replaceMapCell.num);
        SetReplaceIcon(false);

        ItemData itemData = replaceMapCell.itemData;

        if (itemData.type == EnumItemType.Skill)
        {
            Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX("Audio/sfx/getGun");
        }
        else
        {
            Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX("Audio/sfx/getItem");
        }

        //替换武器的时候还要清楚其他在 replaceWeapon pos
        int[] tempWeaponPosArray = System.Array.ConvertAll(itemData.pos.Split(','), s => int.Parse(s));
        // The item's pos field lists slot indices separated by commas; for example, "1,2" gives
        // slots 1 and 2. Every button holding one of those slots loses its replace icon, so none
        // of them keeps offering this pickup.
        foreach (var weaponPos in tempWeaponPosArray)
        {
            var slotItemId = GameMain.Instance.localPlayerActor.roleData.weaponIconStateDict[weaponPos];

            if (GameMain.Instance.localPlayerActor.roleData.uiButtonDict.ContainsKey(slotItemId))
            {
                GameMain.Instance.localPlayerActor.roleData.uiButtonDict[slotItemId].SetReplaceIcon(false);
            }
        }

        // The old id is removed before the new one is added. An armor swapped for the same id can
        // then re-register without a duplicate key in uiButtonDict.
        GameMain.Instance.localPlayerActor.roleData.itemNumDict.Remove(replaceId);
        GameMain.Instance.localPlayerActor.roleData.uiButtonDict.Remove(replaceId);
        GameMain.Instance.localPlayerActor.roleData.uiButtonDict.Add(replaceMapCell.itemData.id, this);
        GameMain.Instance.localPlayerActor.roleData.weaponIconStateDict[pos] = replaceMapCell.itemData.id;

        // The count entry is added or overwritten with the pickup's own num.
        if (!GameMain.Instance.localPlayerActor.roleData.itemNumDict.ContainsKey(replaceMapCell.itemData.id))
        {
            GameMain.Instance.localPlayerActor.roleData.itemNumDict.Add(replaceMapCell.itemData.id, replaceMapCell.num);
        }
        else
        {
            GameMain.Instance.localPlayerActor.roleData.itemNumDict[replaceMapCell.itemData.id] = replaceMapCell.num;
        }

        if (replaceMapCell.itemData.type == EnumItemType.Armor)
            GameMain.Instance.RefreshDurability(GameMain.Instance.localPlayerActor.roleData.id, replaceMapCell.itemData.id, replaceMapCell.num);

        // The pickup leaves the map, and the previous item drops at the player's position with the
        // count saved by SetReplaceWeaponInfo.
        GameMain.Instance.RemoveItemToMap(replaceMapCell.id);
        GameMain.Instance.DropReplaceWeapon(GameMain.Instance.localPlayerActor.transform.position, replaceId, replaceNum);
    }

    public void SetReplaceIcon(bool isVisible)
    {
        btnReplace.SetActive(isVisible);
    }

    public void SetReplaceWeaponInfo(string itemId, int num, MapCell cell)
    {
        SetReplaceIcon(true);
        replaceId = itemId;
        replaceNum = num;
        replaceMapCell = cell;
    }

    public void RefreshNum(int n)
    {
        if (label.gameObject.activeSelf)
        {
            // Example: n = 3 with maxNum 5 shows 3/5. A hidden label is left untouched.
            label.text = n.ToString() + "/" + maxNum;
        }
    }

    private bool IsCanAttack(out int consumeNum)
    {
        consumeNum = 0;
        // Returns false while cooling down or when the held count is below the cost. The cost is
        // var3, unless var2 is -1; then the cost is 0 and any non-negative count passes.
        if (isCDing)
        {
            return false;
        }

        if (float.Parse(Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var2) != -1)
        {
            consumeNum = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var3;
        }

        if ((int)GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemId] < consumeNum)
        {
            return false;
        }

        return true;
    }


    private bool IsInCancelSkillRange()
    {
        // Inclusive rectangle test with cancelSkillPos as the minimum corner. For example, pos
        // (100, 50) and size (80, 40) accept x from 100 to 180 and y from 50 to 90.
        return joystick.GetCurrentTouchPos().x >= GameMain.Instance.cancelSkillPos.x
        && joystick.GetCurrentTouchPos().x <= GameMain.Instance.cancelSkillPos.x + GameMain.Instance.cancelSkillSize.x
        && joystick.GetCurrentTouchPos().y >= GameMain.Instance.cancelSkillPos.y
        && joystick.GetCurrentTouchPos().y <= GameMain.Instance.cancelSkillPos.y + GameMain.Instance.cancelSkillSize.y;
    }

    private void OnJoystickMoveStart(Joystick joystick)
    {
        if (joystick.joystickType == EnumJoystickType.Skill)
        {
            // Only a press accepted by this button, outside cooldown and not during a roll,
            // switches fire mode to joystick aiming.
            if (isCDing || !isPress
            || GameMain.Instance.localPlayerActor.actor.curAction == EnumRoleAction.ROLL)
                return;

            GameMain.Instance.localPlayerActor.SetOpenFireOpModel(EnumAttackDir.Joystick);
        }
    }

    private void OnJoystickHolding(Joystick joystick)
    {
        if (joystick.joystickType == EnumJoystickType.Skill)
        {
            if (isCDing || !isPress
            || GameMain.Instance.localPlayerActor.actor.curAction == EnumRoleAction.ROLL)
                return;

            // Aiming interrupts any supply in progress.
            GameMain.Instance.InterruptionSupply();

            if (GameMain.Instance.localPlayerActor.opModel == EnumAttackDir.Joystick)
            {
                // Aim assist follows the joystick only in joystick fire mode.
                GameMain.Instance.SkillAssistScope(joystick.joystickAxis);

                //awm 开世界地图镜的自动修正
                GameMain.Instance.SetSkillAssistDir(Quaternion.LookRotation(new Vector3(joystick.JoystickAxis.x, 0, joystick.JoystickAxis.y)), itemId == "awm");
            }

            if (PlayerData.Instance.isViewSkillSpot)
            {
                Quaternion desDir = Quaternion.LookRotation(new Vector3(joystick.JoystickAxis.x, 0, joystick.JoystickAxis.y));
                // LookRotation of (x, 0, y) yields the aim yaw, which is applied negated on the z
                // axis. An axis of (1, 0) gives yaw 90 and a spot rotation of -90.
                GameMain.Instance.spot.transform.rotation = Quaternion.Euler(0, 0, -desDir.eulerAngles.y);
            }
        }
    }


    private void OnJoystickPress(Joystick joystick)
    {

        if (joystick.joystickType == EnumJoystickType.Skill)
        {
            // GameMain.isPressSkill lets only one skill button be pressed at a time. It and
            // isPress are set before the attack check, so even a press that fails IsCanAttack
            // holds them until OnJoystickMoveEnd clears them.
            if (GameMain.Instance.isPressSkill
            || GameMain.Instance.localPlayerActor.actor.curAction == EnumRoleAction.ROLL)
                return;

            isPress = true;
            GameMain.Instance.isPressSkill = true;

            if (null == GameMain.Instance.localPlayerActor)
                return;

            int consumeNum;
            if (!IsCanAttack(out consumeNum))
                return;

            GameMain.Instance.UMSetCurUseWeaponData(itemId);

            joystick.SetLighting(1);
            button.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            int skillId = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId].var1;
            // awm and grenade get extra actions and weapon models, and awm also gets the infrared
            // effect and camera stretch. Every other item goes straight to the skill assist
            // display.
            if (itemId == "awm")
            {
                GameMain.Instance.localPlayerActor.actor.SetAction(EnumRoleAction.ATK_SNIPER_START);
                GameMain.Instance.localPlayerActor.actor.ShowCurWeaponModel(itemId, GameMain.Instance.localPlayerActor.roleData.sex);
                ShowSnipeInfrared(skillId);
                GameMain.Instance.PlayCameraStretch();
            }
            else if (itemId == "grenade")
            {
                GameMain.Instance.localPlayerActor.actor.SetAction(EnumRoleAction.CAST);
                GameMain.Instance.localPlayerActor.actor.ShowCurWeaponModel(itemId, GameMain.Instance.localPlayerActor.roleData.sex);
            }

            GameMain.Instance.localPlayerActor.ShowSKillAssist(skillId);

        }
    }

    private void ShowSnipeInfrared(int skillID)
    {
        GameObject goInfrared = Instantiate(Singleton<SkillManager>.Instance.effectInfrared);
        // The infrared effect is parented to the actor with zero local offset and rotation, so it
        // follows the actor.
        goInfrared.transform.parent = GameMain.Instance.localPlayerActor.actor.transform;
        goInfrared.transform.localPosition = Vector3.zero;
        goInfrared.transform.localRotation = Quaternion.identity;
        Infrared infrared = goInfrared.GetComponent<Infrared>();
        infrared.PlayInfrared(skillID);
    }


    private void OnJoystickMoveEnd(Joystick joystick)
    {
        if (joystick.joystickType == EnumJoystickType.Skill)
        {
            // A release is ignored unless this button accepted the press, so another button's
            // release cannot clear the shared flag.
            if (!isPress)
                return;
            isPress = false;
            GameMain.Instance.isPressSkill = false;

            ItemData itemData = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId];
            int skillId = itemData.var1;
            SkillInfoData skillInfoData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillId);
            // Ending inside the cancel area cancels the skill without consuming anything or
            // starting the cooldown.
            if (IsInCancelSkillRange())
            {
                GameMain.Instance.OnCancelSkill(skillId);
                button.transform.localScale = new Vector3(1, 1, 1);
                return;
            }

            //丢掉技能就不能取消了
            int consumeNum;
            // The cost is checked again at release, with the same rules as at press.
            if (!IsCanAttack(out consumeNum))
                return;
            // The direction is the joystick axis mapped onto the ground plane and normalized.
            GameMain.Instance.OnPlaySkill(skillInfoData, new Vector3(joystick.joystickAxis.x, 0, joystick.joystickAxis.y).normalized);
            GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemId] -= consumeNum;
            RefreshNum(GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemId]);
            // Running out clears the slot through ClearWeaponData. Otherwise the icon scale
            // returns to 1 and the cooldown starts from a full sprite.
            if ((int)GameMain.Instance.localPlayerActor.roleData.itemNumDict[itemId] <= 0)
            {
                GameMain.Instance.ClearWeaponData(itemId, pos);
            }
            else
            {
                button.transform.localScale = new Vector3(1, 1, 1);

                isCDing = true;
                cdSpr.fillAmount = 1;
            }
        }
    }

    private void OnPress(GameObject go, bool state)
    {
        Debug.Log(go.name + "state:" + state);
    }

    void OnDestroy()
    {
        if (isJoystick)
        {
            RemoveJoystickListener();
        }
    }

    private void Update()
    {
        if (isCDing)
        {
            // Drains deltaTime / countDownTime per frame: with a 2-second cooldown, the sprite is
            // half full after one second.
            cdSpr.fillAmount -= 1 / countDownTime * Time.deltaTime;
            if (cdSpr.fillAmount == 0)
            {
                isCDing = false;
            }
        }
    }
}
