/*
 * Runs one player character in a Photon match, or alone in an offline mode when
 * PlayerData.Instance.isAIModel is set. The owning copy reads joystick events, moves through the
 * character controller and fires through ReadyOpenFire, which acts locally and then repeats the
 * shot on other clients by RPC. Remote copies get action, HP, pose and durability from
 * OnPhotonSerializeView and ease toward them in FixedUpdate. The owner also streams the AI actors
 * it controls and hands them to another player when it dies. Bullets, grenades and the poison ring
 * all deal damage through HurtLogic, and a lethal hit ends in ExitGame, which leaves the room and
 * destroys the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EvroLio.RuntimeDataProtection;
public class PlayerActor : Role
{
    /// <summary>
    /// Seconds spent outside the safe region since the last poison tick; CheckPoisonLogic resets it
    /// to 0 whenever the player is inside.
    /// </summary>
    private float _elapsedTime = 0f;
    /// <summary>
    /// Seconds the head info panel has been shown since the last hit; ShowRoleInfoLogic hides the
    /// panel once this reaches 5.
    /// </summary>
    private float showRoleInfoTime = 0f;
    /// <summary>
    /// Roll state: RollLogic(int) sets these and RollLogic(float) advances them in every
    /// FixedUpdate.
    /// </summary>
    private bool isRoll = false;
    private float rollTime = 0f;
    private int rollRange = 0;
    private float costTime = 0f;
    /// <summary>
    /// On the owner, this is the last position written to the stream. On a remote copy, it is the
    /// received target that FixedUpdate eases toward, and a zero value hides the object.
    /// </summary>
    public Vector3 curPos = Vector3.zero; //当前位置
    public Quaternion curRotation = Quaternion.identity; //当前旋转方向
    /// <summary>
    /// Set by ReadyOpenFireLoc and read later by OnOpenFire for the bullet direction and by
    /// RollMove for the roll direction.
    /// </summary>
    public Vector3 bulletDir = Vector3.zero;
    /// <summary>
    /// Read by the next ReadyOpenFire and then set back to Forward, so a chosen mode applies to one
    /// shot only.
    /// </summary>
    public EnumAttackDir opModel = EnumAttackDir.Forward;
    private bool isInSafeRegion = true;
    /// <summary>
    /// IDs of the AI actors this client controls. WriteAIData streams them, and AllotAIActorLoc
    /// adds to this list when this client takes AIs over.
    /// </summary>
    public List<int> aiIdList = new List<int>();
    /// <summary>
    /// IDs of AI actors controlled by other clients. FixedUpdate eases their pose toward the
    /// streamed values.
    /// </summary>
    public List<int> otherAiIdList = new List<int>();
    /// <summary>
    /// InitData must run first, because InitServerRoleData and InitKillInfoData key their entries
    /// on roleData.id. The owning or offline copy gets input, camera and skills. A remote copy is
    /// registered in serverPlayerActorDict and keeps its info panel hidden until it is hit.
    /// </summary>
    void Awake()
    {
        //监听事件
        InitData();
        if (PlayerData.Instance.isAIModel || photonView.isMine)
        {
            AddCallbackListener();
            //相机关联到本地玩家
            GameMain.Instance.cameraFollow.InitCamera(this.transform);
            GameMain.Instance.InitNormalSkill(this);
        }
        else
        {
            InitServerRoleData();
            this.roleInfo.gameObject.SetActive(false);
            isShowRoleInfo = false;
        }
        InitKillInfoData();
        GameMain.Instance.RefreshAliveNum(0);

        // Every copy subscribes, owner or remote, so a remote copy also shoots its bullet when its
        // animation fires; the handlers are removed in RemoveCallbackListener or OnDestroy.
        this.actor.OnOpenFireCallback += OnOpenFire;
        this.actor.OnOpenFireOverCallback += OnOpenFireOver;
    }
    // Use this for initialization
    void Start()
    {
    }

    private void InitServerRoleData()
    {
        // A stale entry under the same id is removed first, because Dictionary.Add throws on a
        // duplicate key.
        if (GameMain.Instance.serverPlayerActorDict.ContainsKey(roleData.id))
        {
            GameMain.Instance.serverPlayerActorDict.Remove(roleData.id);
        }
        GameMain.Instance.serverPlayerActorDict.Add(roleData.id, this);
    }

    private void InitKillInfoData()
    {
        // Resets the kill list for this id to a new empty list, replacing any entry left from an
        // earlier actor with the same id.
        if (GameMain.Instance.killInfoDict.ContainsKey(roleData.id))
        {
            GameMain.Instance.killInfoDict.Remove(roleData.id);
        }
        GameMain.Instance.killInfoDict.Add(roleData.id, new List<string>());
    }

    public void SetActorWeaponModel(string itemId)
    {
        actor.SetActorWeaponModel(itemId, roleData.sex);
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    private void AddCallbackListener()
    {
        // These are static events, so handlers stay attached after this object is destroyed unless
        // RemoveCallbackListener runs; OnDestroy calls it for the local player.
        Joystick.OnJoystickHolding += OnJoystickHolding;
        Joystick.OnJoystickMoveStart += OnJoystickMoveStart;
        Joystick.OnJoystickMoveEnd += OnJoystickMoveEnd;
        Joystick.OnJoystickPress += OnJoystickPress;
    }

    public void RemoveCallbackListener()
    {
        Joystick.OnJoystickHolding -= OnJoystickHolding;
        Joystick.OnJoystickMoveStart -= OnJoystickMoveStart;
        Joystick.OnJoystickMoveEnd -= OnJoystickMoveEnd;
        Joystick.OnJoystickPress -= OnJoystickPress;
        // Also drops the fire callbacks, so OnDestroy does not need to remove them separately for
        // the local player.
        this.actor.OnOpenFireCallback -= OnOpenFire;
        this.actor.OnOpenFireOverCallback -= OnOpenFireOver;

    }
    /// <summary>
    /// 初始化玩家数据
    /// </summary>
    private void InitData()
    {
        roleData = new RoleData();
        // The role's sex comes from var1 of the item data for the chosen model.
        roleData.initData((RoleSex)Singleton<DataManager>.Instance.itemDataList.GetData(PlayerData.Instance.role_mine.modelID).var1);
        roleData.isAI = false;
        if (!PlayerData.Instance.isAIModel)
        {
            // Online, the id is the PhotonView viewID; offline, it is the fixed 9999.
            roleData.id = photonView.viewID;
            // A NickName with exactly one comma keeps only its first part, so "abc,1" gives "abc".
            // Any other shape is kept whole.
            string[] nickNameList = photonView.owner.NickName.Split(',');
            if (nickNameList != null && nickNameList.Length == 2)
            {
                roleData.nickName = nickNameList[0];
            }
            else
            {
                roleData.nickName = photonView.owner.NickName;
            }
        }
        else
        {
            roleData.id = 9999;
            roleData.nickName = PlayerData.Instance.nickName;
        }
        roleInfo.nameLabel.text = roleData.nickName;
        roleInfo.RefreshHp(roleData.propDict[RolePropKey.Hp]);
        if (!PlayerData.Instance.isAIModel && photonView.isMine)
        {
            // The owner writes the trimmed name back, so the NickName comparisons in HurtLogic and
            // DoPoisonRingHurtLogic match roleData.nickName.
            photonView.owner.NickName = roleData.nickName;
        }
    }

    public void RemoveSniperInfrared()
    {
        // Looks for the sniper laser child by its instantiated clone name and destroys it only if
        // it is found.
        if (this.actor.transform.Find("Weapon_Gun_SniperRifle_RedThread(Clone)") != null)
        {
            GameObject.Destroy(this.actor.transform.Find("Weapon_Gun_SniperRifle_RedThread(Clone)").gameObject);
        }
    }
    public void SetOpenFireOpModel(EnumAttackDir op)
    {
        opModel = op;
    }
    /// <summary>
    /// 准备开火
    /// </summary>
    /// <param name="joyDir"></param>
    public void ReadyOpenFire(Vector3 joyDir)
    {
        if (actor != null)
        {
            // Picks the firing direction: facing by default, the joystick vector in Joystick mode,
            // and the stored bulletDir in Enemy mode.
            Vector3 vec = this.actor.transform.forward;
            //摇杆方向开火
            if (opModel == EnumAttackDir.Joystick)
            {
                vec = joyDir;
            }
            else if (opModel == EnumAttackDir.Enemy)
            {
                vec = bulletDir;
            }
            opModel = EnumAttackDir.Forward;
            // The shot is applied locally first. Online, it is then sent to the other clients with
            // the scope position and sniper range, which ReadyOpenFireRPC stores before taking the
            // same ReadyOpenFireLoc path.
            ReadyOpenFireLoc(vec, roleData.skillID);
            //播放发射声音
            SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(roleData.skillID);
            // Skill 6000 plays no shot sound here; every other skill plays the bulletSfx from its
            // skill data.
            if(roleData.skillID != 6000)
                Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX(skillInfo.bulletSfx);
            if (!PlayerData.Instance.isAIModel)
            {
                photonView.RPC("ReadyOpenFireRPC", PhotonTargets.Others, vec, roleData.skillID, roleData.scopePosition, roleData.sniperRange);
            }
        }
    }

    /// <summary>
    /// Called by the actor's fire callback. It uses the bulletDir left by the latest
    /// ReadyOpenFireLoc, so the bullet follows the direction chosen when the shot was readied.
    /// </summary>
    private void OnOpenFire()
    {
        this.actor.OpenMuzzleEffect(roleData.skillID);
        Singleton<SkillManager>.Instance.ShootBullet(this.actor.muzzle, bulletDir, this);
    }

    private void OnOpenFireOver()
    {
    }

    /// <summary>
    /// The client that controls an AI forwards that AI's events through its own player's
    /// PhotonView. Receivers look the AI up in aiActorDict and ignore unknown ids. The this != null
    /// test uses Unity's check for destroyed objects.
    /// </summary>
    public void AIOnOpenFire(int aiID, Vector3 vec, string useWeaponID)
    {
        if (this != null)
        {
            photonView.RPC("AIOnOpenFireRPC", PhotonTargets.Others, aiID, vec, useWeaponID);
        }
    }
    public void AIExitGame(int aiID, int killerID = default(int), int skillID = default(int), string hitSTR = "", string killName = "notoxic circle")
    {
        if (this != null)
        {
            photonView.RPC("AIExitGameRPC", PhotonTargets.Others, aiID, killerID, skillID, hitSTR, killName);
        }
    }
    public void AIRefreshHp(int aiID, int hp)
    {
        if (this != null)
        {
            photonView.RPC("AIRefreshHpRPC", PhotonTargets.Others, aiID, hp);
        }
    }
    /// <summary>
    /// 摇杆点击回调
    /// </summary>
    /// <param name="joystick"></param>
    private void OnJoystickPress(Joystick joystick)
    {
    }

    public void ShowSKillAssist(int skillID)
    {
        GameMain.Instance.ShowSkillAssist(transform.position, skillID);
    }
    /// <summary>
    /// 摇杆一直按下回调事件
    /// </summary>
    /// <param name="joystick"></param>
    private void OnJoystickHolding(Joystick joystick)
    {
        // Called every frame the stick is held. Any movement interrupts supply first.
        GameMain.Instance.InterruptionSupply();
        if (joystick.joystickType == EnumJoystickType.Move)
        {
            if (PlayerData.Instance.isAIModel || photonView.isMine)
            {
                // Rolling and the sniper start pose keep control, so held input cannot move or
                // turn the player during them.
                if (actor.curAction == EnumRoleAction.ROLL || actor.curAction == EnumRoleAction.ATK_SNIPER_START)
                {
                    return;
                }
                if (actor.curAction == EnumRoleAction.IDLE
                    || actor.curAction == EnumRoleAction.ATK_AIR || actor.curAction == EnumRoleAction.ATK_GOURP || actor.curAction == EnumRoleAction.ATK_PISTOL)
                {
                    actor.SetAction(EnumRoleAction.RUN);
                }
                // Only the direction of the axis is kept: the vector is normalized, and speed
                // comes from roleData in Move.
                Vector2 vec = new Vector2(joystick.joystickAxis.x, joystick.joystickAxis.y);
                vec.Normalize();
                Move(new Vector3(vec.x, 0, vec.y));
            }
        }
    }
    private void OnJoystickMoveStart(Joystick joystick)
    {
        GameMain.Instance.InterruptionSupply();
        if (joystick.joystickType == EnumJoystickType.Move)
        {
            if (PlayerData.Instance.isAIModel || photonView.isMine)
            {
                // Emote and lying states block the switch to RUN here, but Holding does not check
                // them.
                if (actor.curAction == EnumRoleAction.ROLL
                    || actor.curAction == EnumRoleAction.ATK_SNIPER_START
                    || actor.curAction == EnumRoleAction.CHAT
                    || actor.curAction == EnumRoleAction.LAUGH
                    || actor.curAction == EnumRoleAction.LIE)
                {
                    return;
                }

                actor.SetAction(EnumRoleAction.RUN);
            }
        }
    }

    private void OnJoystickMoveEnd(Joystick joystick)
    {
        if (joystick.joystickType == EnumJoystickType.Move)
        {
            // Releasing the stick returns to IDLE, except during the sniper start pose.
            if (actor.curAction == EnumRoleAction.ATK_SNIPER_START)
            {
                return;
            }

            actor.SetAction(EnumRoleAction.IDLE);
        }
    }


    [PunRPC]
    public void ReadyOpenFireRPC(Vector3 vec, int skillID, Vector3 _scopePosition, float _sniperRange)
    {
        // Stores the shooter's scope data on this remote copy, so grenade and sniper logic can
        // read it later.
        roleData.scopePosition = _scopePosition;
        roleData.sniperRange = _sniperRange;
        ReadyOpenFireLoc(vec, skillID);
    }
    private void ReadyOpenFireLoc(Vector3 vec, int skillID)
    {
        bulletDir = vec;
        roleData.skillID = skillID;
        // Turns the model to face the shot before the action starts. The same direction drives a
        // roll.
        actor.transform.rotation = Quaternion.LookRotation(bulletDir);
        SkillInfoData skillData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
        actor.ShowCurWeaponModel(skillData.itemId, roleData.sex);
        // Skills whose atkRange is 4 run as a roll, with atkRangeVar as the roll distance; every
        // other skill plays its configured action.
        if (skillData.atkRange == 4)
        {
            RollLogic(skillData.atkRangeVar);
        }
        else
        {
            actor.SetAction(skillData.action);
        }
    }

    /// <summary>
    /// Starts a roll. The float overload of RollLogic, called from FixedUpdate, moves the roll
    /// forward and ends it.
    /// </summary>
    private void RollLogic(int range)
    {
        actor.SetAction(EnumRoleAction.ROLL);
        isRoll = true;
        rollTime = 0f;
        rollRange = range;
    }

    private void WriteAIData(PhotonStream stream)
    {
        // Layout: the count, then for each id either a 1 followed by id, action, HP, position,
        // rotation and durability, or a 0 if the AI is gone. The count includes the missing ones,
        // so the reader's loop stays aligned.
        int aiCount = aiIdList.Count;
        stream.SendNext(aiCount);
        foreach (int aiid in aiIdList)
        {
            if (GameMain.Instance.aiActorDict.ContainsKey(aiid))
            {
                stream.SendNext(1);
                AIActor aiData = GameMain.Instance.aiActorDict[aiid];
                stream.SendNext(aiid);
                stream.SendNext((int)aiData.actor.curAction);
                stream.SendNext((int)aiData.roleData.propDict[RolePropKey.Hp]);
                stream.SendNext(aiData.actor.transform.position);
                stream.SendNext(aiData.actor.transform.rotation);
                stream.SendNext((int)aiData.roleData.propDict[RolePropKey.Durability]);
            }
            else
            {
                stream.SendNext(0);
            }
        }
    }

    private void ReadAIData(PhotonStream stream)
    {
        // Reads every field even when the AI is unknown on this client, because the stream must be
        // consumed in exactly the written order.
        int aiCount = (int)stream.ReceiveNext();
        for (int i = 0; i < aiCount; i++)
        {
            int isAI = (int)stream.ReceiveNext();
            if (isAI == 1)
            {
                int aiid = (int)stream.ReceiveNext();
                EnumRoleAction prvAction = (EnumRoleAction)(int)stream.ReceiveNext();
                EncryptInt hp = (int)stream.ReceiveNext();
                Vector3 curPos = (Vector3)stream.ReceiveNext();
                Quaternion curRotation = (Quaternion)stream.ReceiveNext();
                EncryptInt weaponDur = (int)stream.ReceiveNext();
                if (GameMain.Instance.aiActorDict.ContainsKey(aiid))
                {
                    AIActor aiData = GameMain.Instance.aiActorDict[aiid];
                    aiData.actor.SetAction(prvAction);
                    aiData.actor.prvAction = prvAction;
                    aiData.curPos = curPos;
                    aiData.curRotation = curRotation;
                    // HP is written and refreshed on the panel only when it changed.
                    if (hp != aiData.roleData.propDict[RolePropKey.Hp])
                    {
                        aiData.roleData.propDict[RolePropKey.Hp] = hp;
                        aiData.roleInfo.RefreshHp(aiData.roleData.propDict[RolePropKey.Hp]);
                    }
                }
            }
        }
    }
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Offline there is nothing to synchronize.
        if (PlayerData.Instance.isAIModel)
        {
            return;
        }
        // PUN calls this for the observed view. Write and read order must match exactly: action,
        // HP, position, rotation, durability, then the AI block.
        if (stream.isWriting)
        {
            // The owner also keeps curPos and curRotation current while writing.
            curPos = this.transform.position;
            curRotation = actor.transform.rotation;
            stream.SendNext((int)actor.curAction);//自定义参数类型
            stream.SendNext((int)roleData.propDict[RolePropKey.Hp]);//血量
            stream.SendNext(this.transform.position);//位置
            stream.SendNext(actor.transform.rotation);//角色旋转
            stream.SendNext((int)roleData.propDict[RolePropKey.Durability]);
            WriteAIData(stream);
        }
        else
        {
            EnumRoleAction action = (EnumRoleAction)(int)stream.ReceiveNext();
            EncryptInt hp = (int)stream.ReceiveNext();
            if (hp != roleData.propDict[RolePropKey.Hp])
            {
                roleData.propDict[RolePropKey.Hp] = hp;
                roleInfo.RefreshHp(roleData.propDict[RolePropKey.Hp]);
            }
            actor.SetAction(action);
            actor.prvAction = action;
            curPos = (Vector3)stream.ReceiveNext();
            curRotation = (Quaternion)stream.ReceiveNext();
            EncryptInt weaponDur = (int)stream.ReceiveNext();
            // When durability changes, the button of the item in weaponIconStateDict slot 6 shows
            // the new count, if that button exists.
            if (weaponDur != roleData.propDict[RolePropKey.Durability])
            {
                string itemId = roleData.weaponIconStateDict[6];
                if (roleData.uiButtonDict.ContainsKey(itemId))
                {
                    roleData.uiButtonDict[itemId].RefreshNum(weaponDur);
                }
            }
            // A position of exactly zero hides the remote copy; the next nonzero position shows it
            // again.
            if (curPos == Vector3.zero)
            {
                if (this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(true);
                }
            }
            ReadAIData(stream);
        }
    }
    //本地玩家离开房间
    public override void OnLeftRoom()
    {
        Debug.Log("[PlayerActor] OnLeftRoom");
    }

    [PunRPC]
    private void RefreshHpRPC(int id, int skillID, int hp, string hitSTR, bool isHit = false)
    {
        GameMain.Instance.RefreshHp(id, skillID, hp, hitSTR, isHit);
    }

    [PunRPC]
    public void RefreshRoomPlayersRPC(int killerID, string killName, string nickName, string skillName = "")
    {
        // Forwards to GameMain.RefreshRoomPlayers. ExitGame sends it to the other clients with the
        // killer and weapon names.
        GameMain.Instance.RefreshRoomPlayers(killerID, killName, nickName, skillName);
    }

    [PunRPC]
    private void ExitGameRPC(int killerID, int skillID, string hitSTR, string killName)
    {
        // Sent only to the victim's own client, so the victim runs ExitGame itself and leaves the
        // room from there.
        ExitGame(killerID, skillID, hitSTR, killName);
    }

    [PunRPC]
    private void AIOnOpenFireRPC(int aiID, Vector3 vec, string useWeaponID)
    {
        if (GameMain.Instance.aiActorDict.ContainsKey(aiID))
        {
            GameMain.Instance.aiActorDict[aiID].ReadyOpenFireRPC(vec, useWeaponID);
        }
    }

    [PunRPC]
    private void AIExitGameRPC(int aiID, int killerID = default(int), int skillID = default(int), string hitSTR = "", string killName = "notoxic circle")
    {
        if (GameMain.Instance.aiActorDict.ContainsKey(aiID))
        {
            GameMain.Instance.aiActorDict[aiID].AIExitGameRPC(killerID, skillID, hitSTR, killName);
        }
    }

    [PunRPC]
    private void AIRefreshHpRPC(int aiID, int hp)
    {
        if (GameMain.Instance.aiActorDict.ContainsKey(aiID))
        {
            GameMain.Instance.aiActorDict[aiID].AIRefreshHpRPC(hp);
        }
    }

    [PunRPC]
    private void AllotAIActorRPC(int oriMasterID, int newMasterID)
    {
        AllotAIActorLoc(oriMasterID, newMasterID);
    }

    private void AllotAIActorLoc(int oriMasterID, int newMasterID, bool isMaster = false)
    {
        // Moves every AI whose master was oriMasterID over to newMasterID. With isMaster, this
        // client also adopts those AIs, adding each id at most once and removing it from the list
        // of others' AIs.
        foreach (AIActor ai in GameMain.Instance.aiActorDict.Values)
        {
            if (ai.roleData.masterID == oriMasterID)
            {
                ai.roleData.masterID = newMasterID;
                if (isMaster)
                {
                    // The new master is this client, so the ids go on the local player's lists,
                    // not on those of the actor this runs on (the dead player's).
                    PlayerActor local = GameMain.Instance.localPlayerActor;
                    if (!local.aiIdList.Contains(ai.roleData.id))
                    {
                        ai.isLocAI = true;
                        ai.ResetMaster();
                        local.aiIdList.Add(ai.roleData.id);
                    }
                    if (local.otherAiIdList.Contains(ai.roleData.id))
                    {
                        local.otherAiIdList.Remove(ai.roleData.id);
                    }
                }
            }
        }
    }

    [PunRPC]
    private void GetAllotAIActorRPC(int oriMasterID)
    {
        // Sent to one chosen player when this player dies. That client adopts the dead player's
        // AIs and then tells everyone else about the new master.
        AllotAIActorLoc(oriMasterID, GameMain.Instance.localPlayerActor.roleData.id, true);
        photonView.RPC("AllotAIActorRPC", PhotonTargets.Others, oriMasterID, GameMain.Instance.localPlayerActor.roleData.id);
    }

    /// <summary>
    /// 玩家离开房间做的操作
    /// </summary>
    /// <param name="killerID"></param>
    /// <param name="skillID"></param>
    private void ExitGame(int killerID = 0, int skillID = 0, string hitSTR = "", string killName = "notoxic circle")
    {
        //UMeng
        GameMain.Instance.umDeadWay = skillID;

        // isDead is set first, so HurtLogic ignores any later hits on this role.
        roleData.isDead = true;
        //判断该玩家是否有空投的装备，有就随机丢下
        if (roleData.itemNumDict.Count > 0)
        {
            // Any carried items are dropped at the death position together with their durability.
            GameMain.Instance.DropSkillMasterClient(transform.position, roleData.itemNumDict, roleData.Durability);
        }
        roleInfo.RefreshHp(0);
        if (hitSTR != string.Empty)
        {
            roleData.hitLogList.Add(hitSTR);
        }
        // A grenade death shakes the camera. Skill 0 skips the lookup, because it means no skill.
        if (skillID != 0 && Singleton<DataManager>.Instance.skillInfoList.GetData(skillID).itemId == "grenade")
        {
            GameMain.Instance.PlayCameraShake();
        }
        GameMain.Instance.GameResult(false, killName);
        GameMain.Instance.RefreshAliveNum(1);
        string useWeaponName = string.Empty;
        // A killerID of 0 means there was no killer, so the death-way message is shown instead of
        // the kill message.
        if (killerID != 0)
        {
            SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
            useWeaponName = skillInfo.name;
            //显示击杀和死亡信息
            GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_KILL_REMINDER"), killName, roleData.nickName, Localization.Get(useWeaponName)));
            Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX(skillInfo.bulletHitSfx);
        }
        else
        {
            GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_DIE_WAY"), roleData.nickName));
        }
        // The other clients are told before leaving the room. The object is destroyed last, which
        // runs OnDestroy and removes the listeners.
        photonView.RPC("RefreshRoomPlayersRPC", PhotonTargets.Others, killerID, killName, roleData.nickName, useWeaponName);
        PhotonNetwork.LeaveRoom();
        GameObject.Destroy(this.gameObject);
    }

    private void Move(Vector3 dir)
    {
        // The model turns toward the move direction only in IDLE, RUN or CASTING, so attack poses
        // keep their aim.
        if (actor.curAction == EnumRoleAction.IDLE || actor.curAction == EnumRoleAction.RUN || actor.curAction == EnumRoleAction.CASTING)
        {
            actor.transform.rotation = Quaternion.LookRotation(dir);
        }
        // SimpleMove takes a speed in units per second and adds gravity. For example, MoveSpeed 5
        // with MoveSpeedPercent 0.8 moves at 4 units per second.
        ac.SimpleMove(dir * (roleData.MoveSpeed * roleData.MoveSpeedPercent));
        GameMain.Instance.MoveSkillAssist(transform.position);
        if (PlayerData.Instance.isViewSpot)
        {
            // Rotates the map marker opposite to the character's yaw.
            GameMain.Instance.spot.transform.rotation = Quaternion.Euler(0, 0, -actor.transform.localEulerAngles.y);
        }
    }

    private void CheckPoisonLogic()
    {
        if (Singleton<PoisonRingManager>.Instance != null)
        {
            float distance = Vector3.Distance(transform.position, Singleton<PoisonRingManager>.Instance.bPosSpr.transform.position);
            // The player is outside the safe region when maxRing is nonzero and the distance to
            // the ring center is at least CurScale. Being inside clears the damage timer.
            if (Singleton<PoisonRingManager>.Instance.maxRing != 0 && distance >= Singleton<PoisonRingManager>.Instance.CurScale)
            {
                GameMain.Instance.ShowPoisonEffect();
                isInSafeRegion = false;
            }
            else
            {
                GameMain.Instance.HidePoisonEffect();
                isInSafeRegion = true;
                _elapsedTime = 0f;
            }
            Singleton<PoisonRingManager>.Instance.RefreshPoisonDistanceInfo(transform.position);
            DoPoisonRingHurtLogic();
        }
    }
    private void DoPoisonRingHurtLogic()
    {
        if (isInSafeRegion == false)
        {
            // Damage comes once every hurtTime seconds spent outside. Subtracting keeps the
            // leftover time, so with hurtTime 1 and steps of 0.02 s, a tick lands about every 50
            // steps.
            if (_elapsedTime >= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtTime)
            {
                _elapsedTime -= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtTime;
                roleData.propDict[RolePropKey.Hp] -= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtValue;
                EncryptInt minHp = 0;
                // The panel shows at least 0, while the stored HP can go below zero.
                GameMain.Instance.localPlayerActor.roleInfo.RefreshHp((GameMain.Instance.localPlayerActor.roleData.propDict[RolePropKey.Hp] < minHp) ? minHp : GameMain.Instance.localPlayerActor.roleData.propDict[RolePropKey.Hp]);
                if (!roleData.isDead && roleData.propDict[RolePropKey.Hp] <= 0)
                {
                    if (!PlayerData.Instance.isAIModel)
                    {
                        // Online, the first other player found by NickName takes over this
                        // player's AIs before the player exits with the poison name as the killer.
                        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
                        {
                            if (pp.NickName != roleData.nickName)
                            {
                                photonView.RPC("GetAllotAIActorRPC", pp, roleData.id);
                                break;
                            }
                        }
                    }
                    var hitMsg = Localization.Get("IDS_NAME_POISON");
                    ExitGame(0, 0, string.Empty, hitMsg);
                }
            }
            // Time is added after the check, so the first tick comes one full hurtTime after
            // leaving the safe region.
            _elapsedTime += Time.deltaTime;
        }
    }
    public override void GrenadeHurtLogic(int skillID)
    {
        // Only the local player's copy works out the blast, centered on its roleData.scopePosition
        // with radius atkRangeVar.
        if (GameMain.Instance.localPlayerActor == this)
        {
            bool hit = false;
            SkillInfoData skillData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
            int range = skillData.atkRangeVar;
            foreach (PlayerActor player in GameMain.Instance.serverPlayerActorDict.Values)
            {
                if (player != null)
                {
                    float distance = Vector3.Distance(roleData.scopePosition, player.transform.position);
                    if (distance <= range)
                    {
                        player.isShowRoleInfo = true;
                        player.showRoleInfoTime = 0f;
                        player.roleInfo.gameObject.SetActive(true);
                        // Each player in range shows its info panel and takes damage that falls
                        // off with its distance from the center.
                        player.HurtLogic(roleData, skillID, distance,false);
                        hit = true;
                    }
                }
            }

            List<int> killAIList = new List<int>();
            foreach (AIActor ai in GameMain.Instance.aiActorDict.Values)
            {
                if (ai != null)
                {
                    float distance = Vector3.Distance(roleData.scopePosition, ai.transform.position);
                    if (distance <= range)
                    {
                        ai.isShowRoleInfo = true;
                        ai.showRoleInfoTime = 0f;
                        ai.roleInfo.gameObject.SetActive(true);
                        // AIs that HurtLogic reports as killed are collected and removed only
                        // after the loop, because removing from a dictionary while enumerating it
                        // throws.
                        if (ai.HurtLogic(roleData, skillID, distance, false))
                        {
                            killAIList.Add(ai.roleData.id);
                        }
                    }
                }
            }
            if (killAIList.Count > 0)
            {
                hit = true;
                foreach (int key in killAIList)
                {
                    GameMain.Instance.aiActorDict.Remove(key);
                }
                GameMain.Instance.RefreshKillNumber();
                GameMain.Instance.RefreshAliveNum(0);
                GameMain.Instance.CheckGameOver();
            }
            if (!roleData.isDead)
            {
                //判断自己是否被毁击到
                float distance = Vector3.Distance(roleData.scopePosition, transform.position);
                // The thrower can be caught by its own blast; isAtkMySelf then routes any death
                // through the self-exit path.
                if (distance <= range)
                {
                    hit = true;
                    HurtLogic(roleData, skillID, distance, true);
                }
            }

            if (hit)
            {
                //UMeng
                GameMain.Instance.UMSetCurHitData(skillData.itemId);
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Only objects with a Bullet component count, and a role's own bullets are ignored.
        Bullet sender = other.transform.GetComponent<Bullet>();

        if (sender != null)
        {
            RoleData senderData = sender.sender;
            if (senderData != null && senderData.id != roleData.id)
            {
                // Every client destroys the bullet and plays the hit effect.
                GameObject.Destroy(sender.gameObject);
                Singleton<SkillManager>.Instance.PlayEffectHit(transform.position);
                if (GameMain.Instance.localPlayerActor != this)
                {
                    isShowRoleInfo = true;
                    showRoleInfoTime = 0f;
                    roleInfo.gameObject.SetActive(true);
                }
                //计算移动后的HP值
                if (senderData.isAI == true && senderData.masterID == GameMain.Instance.localPlayerActor.roleData.id)
                {
                    // Damage is worked out on only one client: the master of an AI shooter, or the
                    // shooter's own client. An AI owned by the hit player counts as a self hit.
                    HurtLogic(senderData, sender.skillID, 0, senderData.masterID == roleData.id);
                }
                else if (senderData.id == GameMain.Instance.localPlayerActor.roleData.id)
                {
                    //UMeng
                    GameMain.Instance.UMSetCurHitData(Singleton<DataManager>.Instance.skillInfoList.GetData(sender.skillID).itemId);
                    HurtLogic(senderData, sender.skillID);
                }
            }
        }
    }

    private void HurtLogic(RoleData data, int skillID, float distance = 0f, bool isAtkMySelf = false)
    {
        SkillInfoData skillData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
        int atkNum = skillData.atk;
        if (skillData.itemId == "grenade")
        {
            int range = skillData.atkRangeVar;
            int maxAtk = skillData.atk;
            int minAtk = (int)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("grenade_damage_min");
            // Grenade damage falls off linearly from atk at the center to grenade_damage_min at
            // the edge. For example, with atk 100, min 20, range 10 and distance 5: (1 - 0.5) * 80
            // + 20 = 60.
            atkNum = (int)((1 - distance / range) * (maxAtk - minAtk)) + minAtk;
        }


        int damageNum = atkNum;
        // Builds a log line with bracketed colour tags, each closed by [-]. It goes to the hit log
        // on death and to the local atkLogList.
        string msg = "[000000]" + DateTime.Now.ToLongTimeString() + "[-]\n" + data.nickName + "[0000ff](" + skillData.name + ")[-]攻击" + roleData.nickName;

        // The item in slot 6 absorbs the share var2 of each hit. var2 is parsed with the invariant
        // culture, so "0.5" reads the same in any locale.
        if (roleData.Durability > 0 && roleData.weaponIconStateDict[6] != string.Empty)
        {
            string currWeaponID = roleData.weaponIconStateDict[6];
            msg += "[ffff00](" + Singleton<DataManager>.Instance.itemDataList.itemDict[currWeaponID].name + ")[-]\n";
            msg += "耐久度:[ff0000]" + roleData.Durability + "[-]---> ";
            float ratio = float.Parse(Singleton<DataManager>.Instance.itemDataList.itemDict[currWeaponID].var2, System.Globalization.CultureInfo.InvariantCulture);
            if ((roleData.Durability - atkNum * ratio) < 0)
            {
                // The absorbed share exceeds the durability left. For example, with durability 30,
                // atk 100 and ratio 0.5: damage = 100 - 30 + 15 = 85, and the item breaks at 0.
                damageNum = atkNum - roleData.Durability + (int)(roleData.Durability * (1 - ratio));
                roleData.Durability = 0;
                msg += "[00ff00]0[-]";
                GameMain.Instance.RefreshDurability(roleData.id, currWeaponID, 0);
                if (GameMain.Instance.localPlayerActor == this)
                {
                    GameMain.Instance.ClearWeaponData(currWeaponID, 6);
                }
            }
            else
            {
                // The item holds. For example, with durability 80, atk 100 and ratio 0.5: damage
                // 50 and durability 30.
                damageNum = (int)(atkNum * (1 - ratio));
                int curDur = roleData.Durability - (int)(atkNum * ratio);
                GameMain.Instance.RefreshDurability(roleData.id, currWeaponID, curDur);
                msg += "[00ff00]" + curDur + "[-]";
            }
        }
        else
        {
            msg += "\n";
        }
        if (!roleData.isDead)
        {
            if ((roleData.propDict[RolePropKey.Hp] - damageNum) <= 0)
            {
                msg += "HP:[ff0000]" + roleData.propDict[RolePropKey.Hp] + "[-]--->[00ff00]0[-]";
                // A self-inflicted death hands the AIs to another player and exits directly.
                if (isAtkMySelf)
                {
                    foreach (PhotonPlayer pp in PhotonNetwork.playerList)
                    {
                        if (pp.NickName != roleData.nickName)
                        {
                            photonView.RPC("GetAllotAIActorRPC", pp, roleData.id);
                            break;
                        }
                    }
                    ExitGame(data.id, skillID, msg, data.nickName);
                }
                else
                {
                    if (!PlayerData.Instance.isAIModel)
                    {
                        // For a kill by someone else online, the killer side takes the victim's
                        // AIs (the AI's master when the killer is an AI) and tells the others.
                        // Then only the victim's client, found by NickName, is told to exit.
                        AllotAIActorLoc(roleData.id, data.isAI == true ? data.masterID : data.id, true);
                        photonView.RPC("AllotAIActorRPC", PhotonTargets.Others, roleData.id, data.isAI == true ? data.masterID : data.id);
                        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
                        {
                            if (pp.NickName == roleData.nickName)
                            {
                                photonView.RPC("ExitGameRPC", pp, data.id, skillID, msg, data.nickName);
                                break;
                            }
                        }

                    }
                    else
                    {
                        ExitGame(data.id, skillID, msg, data.nickName);
                    }

                }
            }
            else
            {
                msg += "HP:[ff0000]" + roleData.propDict[RolePropKey.Hp] + "[-]--->[00ff00]" + (roleData.propDict[RolePropKey.Hp] - damageNum) + "[-]";
                if (!PlayerData.Instance.isAIModel)
                {
                    // A hit that does not kill is sent to all clients, this one included, as the
                    // damage amount rather than the new HP.
                    photonView.RPC("RefreshHpRPC", PhotonTargets.All, roleData.id, skillID, damageNum, msg, true);
                }
                else
                {
                    GameMain.Instance.RefreshHp(roleData.id, skillID, damageNum, msg, true);
                }
            }
            GameMain.Instance.localPlayerActor.roleData.atkLogList.Add(msg);
        }
    }

    private void RollMove()
    {
        // Speed rollRange / 0.66 held for the 0.66 s roll covers about rollRange units. For
        // example, a range of 3 gives about 4.55 units per second.
        ac.SimpleMove((rollRange / 0.66f) * bulletDir.normalized);
    }

    void FixedUpdate()
    {
        float deltaTime = Time.deltaTime;
        if (!PlayerData.Instance.isAIModel)
        {
            if (!photonView.isMine)
            {
                // A remote copy snaps toward curPos by lerp only when it is more than 0.3 units
                // away, which avoids jitter near the target; rotation eases at double the speed.
                if (Vector3.Distance(this.transform.position, curPos) > 0.3f)
                {
                    this.transform.position = Vector3.Lerp(this.transform.position, curPos, deltaTime * roleData.MoveSpeed);
                }
                actor.transform.rotation = Quaternion.Lerp(actor.transform.rotation, curRotation, deltaTime * roleData.MoveSpeed * 2);
            }
            else
            {
                //AI的位置矫正
                foreach (int aiid in otherAiIdList)
                {
                    if (GameMain.Instance.aiActorDict.ContainsKey(aiid))
                    {
                        AIActor ai = GameMain.Instance.aiActorDict[aiid];
                        // The owner eases other clients' AIs toward their streamed poses. The
                        // position is skipped for an AI this player masters, but rotation is
                        // always eased.
                        if (roleData.id != ai.roleData.masterID)
                        {
                            if (Vector3.Distance(ai.transform.position, ai.curPos) > 0.3f)
                            {
                                ai.transform.position = Vector3.Lerp(ai.transform.position, ai.curPos, deltaTime * ai.roleData.MoveSpeed);
                            }
                        }
                        ai.actor.transform.rotation = Quaternion.Lerp(ai.actor.transform.rotation, ai.curRotation, deltaTime * ai.roleData.MoveSpeed * 2);
                    }
                }
                CheckPoisonLogic();
            }
        }
        else
        {
            CheckPoisonLogic();
        }

        // Roll and info-panel timers run on every copy, offline included.
        RollLogic(deltaTime);
        ShowRoleInfoLogic(deltaTime);
    }

    private void RollLogic(float deltaTime)
    {
        if (isRoll)
        {
            rollTime += deltaTime;
            // The roll lasts 0.66 s, then the player returns to IDLE.
            if (rollTime <= 0.66f)
            {
                RollMove();
            }
            else
            {
                isRoll = false;
                actor.SetAction(EnumRoleAction.IDLE);
            }
        }
    }

    private void ShowRoleInfoLogic(float deltaTime)
    {
        if (isShowRoleInfo)
        {
            showRoleInfoTime += deltaTime;
            // The info panel shows for 5 seconds after the last hit.
            if (showRoleInfoTime >= 5f)
            {
                isShowRoleInfo = false;
                roleInfo.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // The local player removes all listeners. Other copies drop only the fire callbacks, and
        // only if their actor still exists.
        if (GameMain.Instance != null && GameMain.Instance.localPlayerActor == this)
        {
            RemoveCallbackListener();
        }
        else
        {
            if (this.actor != null)
            {
                this.actor.OnOpenFireCallback -= OnOpenFire;
                this.actor.OnOpenFireOverCallback -= OnOpenFireOver;
            }
        }
    }

}
