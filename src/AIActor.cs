/*
 * Runs a bot character that is simulated only when isLocAI is set: after a 5-second start delay,
 * each frame it copies the pose of agentObj onto itself, runs a small state machine, applies
 * poison-ring damage, times out the info panel and advances every weapon's AIWeaponData. In the
 * Idel state, Logic picks the next action: run back inside the small ring, chase the nearest role,
 * or fire when a weapon is in range with line of sight. ReadyOpenFireLoc enters Attack, OnOpenFire
 * (subscribed in Start) spawns the bullet and spends a shot, and OnOpenFireOver returns to Idel so
 * Logic can choose again. Bullet hits arrive in OnTriggerEnter and go through HurtLogic, which
 * either lowers HP or calls ExitGame. After a death, ClearData removes the bot's id from
 * GameMain's lists. The RPC methods apply the same visible effects without the local decision
 * logic.
 */
using EvroLio.RuntimeDataProtection;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIActor : Role
{

    public UnityEngine.AI.NavMeshAgent agent;

    /// <summary>
    /// Position at the previous Logic tick; moving 0.02 units or less since then counts as stalled
    /// and ends the current move.
    /// </summary>
    private Vector3 prvPos;

    public EnumAIAction action;

    public GameObject agentObj;

    /// <summary>
    /// Destination for both MoveSafeZone and SearchRole; in SearchRole it holds the target's
    /// position at the moment of choice and is not updated as the target moves.
    /// </summary>
    private Vector3 moveSafeTargetPos;

    private Role targetRole;

    private float thinkTime;

    public float showRoleInfoTime;

    private bool isStartAI;

    /// <summary>
    /// Counts up from zero until it reaches 5 seconds, which sets isStartAI; ResetMaster skips this
    /// wait.
    /// </summary>
    private float idleTime;

    /// <summary>
    /// Only when this is true does Update run movement, decisions, poison damage or weapon timers.
    /// </summary>
    public bool isLocAI;

    /// <summary>
    /// Poison tick accumulator; one hurtTime is subtracted per tick so leftover time carries over,
    /// and it is not cleared while inside the safe region.
    /// </summary>
    private float _elapsedTime;

    public Vector3 bulletDir = Vector3.zero;

    private bool isNeedThink = true;

    /// <summary>
    /// Keyed by itemID and filled with Add in InitWeaponData, so InitAIData can run only once per
    /// instance; a second call throws on the duplicate keys.
    /// </summary>
    public Dictionary<string, AIWeaponData> weaponDataDict = new Dictionary<string, AIWeaponData>();

    /// <summary>
    /// Starts at 1 so the first shot needs no wait; ReadyOpenFireLoc resets it to 0, and both
    /// firing paths in Logic require it to be at least 1 again.
    /// </summary>
    private float attackCDTime = 1f;

    /// <summary>
    /// Must hold a weightDataDict key by the time OnOpenFire runs, because that method indexes the
    /// dictionary with it directly.
    /// </summary>
    private string currentUseWeaponID = string.Empty;

    public Vector3 curPos = Vector3.zero;
    public Quaternion curRotation = Quaternion.identity;

    private void Start()
    {
        // Both handlers are removed again in OnDestroy when actor is still present.
        actor.OnOpenFireCallback += OnOpenFire;
        actor.OnOpenFireOverCallback += OnOpenFireOver;
    }

    /// <summary>
    /// Resets the decision state, places the bot, builds a fresh RoleData with the given id, name
    /// and masterID, and then creates the weapon set.
    /// </summary>
    public void InitAIData(int id, string nickName, Vector3 pos, int masterID)
    {
        thinkTime = 0f;
        isNeedThink = true;
        action = EnumAIAction.Idel;
        gameObject.transform.position = pos;
        roleData = new RoleData();
        roleData.initData(RoleSex.Man);
        roleData.isAI = true;
        roleData.id = id;
        roleData.nickName = nickName;
        roleData.masterID = masterID;
        roleInfo.gameObject.SetActive(true);
        roleInfo.RefreshHp(roleData.propDict[RolePropKey.Hp]);
        roleInfo.nameLabel.text = roleData.nickName;
        // The panel stays active here, and ShowRoleInfoLogic hides it only while isShowRoleInfo is
        // true, so it remains visible until the first hit starts the 5-second countdown.
        isShowRoleInfo = false;
        transform.name = roleData.nickName;
        actor.SetAction(EnumRoleAction.IDLE);
        InitWeaponData();
    }

    private void InitWeaponData()
    {
        // itemIDs and nums are parallel arrays, so entry i pairs an ID with its starting num; fist
        // gets -1, which ExitGame's num > 0 filter leaves out of the drop.
        string[] itemIDs = new string[4]
        {
            "fist",
            "handgun",
            "rifle",
            "shotgun"
        };
        int[] nums = new int[4]
        {
            -1,
            7,
            5,
            4
        };
        for (int i = 0; i < itemIDs.Length; i++)
        {
            AIWeaponData weaponData = new AIWeaponData();
            weaponData.itemID = itemIDs[i];
            weaponData.num = nums[i];
            weaponData.InitData();
            weaponDataDict.Add(weaponData.itemID, weaponData);
        }
    }

    /// <summary>
    /// Returns to Idel and stops the agent; because Logic's Idel branch runs later in the same
    /// call, a new action can be chosen in the same frame.
    /// </summary>
    private void InitThinkData()
    {
        action = EnumAIAction.Idel;
        actor.SetAction(EnumRoleAction.IDLE);
        agent.isStopped = true;
        isNeedThink = true;
        thinkTime = 0f;
    }

    /// <summary>
    /// Move runs before Logic so that the distance and stall checks read the position the agent has
    /// just reached.
    /// </summary>
    private void Update()
    {
        if (isLocAI)
        {
            if (!isStartAI)
            {
                idleTime += Time.deltaTime;
                if (idleTime >= 5f)
                {
                    isStartAI = true;
                }
                return;
            }
            Move();
            Logic();
            CheckPoisonLogic();
            ShowRoleInfoLogic(Time.deltaTime);
            foreach (AIWeaponData weaponData in weaponDataDict.Values)
            {
                weaponData.Update(Time.deltaTime);
            }
        }
    }

    private void ShowRoleInfoLogic(float deltaTime)
    {
        if (isShowRoleInfo)
        {
            showRoleInfoTime += deltaTime;
            if (showRoleInfoTime >= 5f)
            {
                isShowRoleInfo = false;
                roleInfo.gameObject.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        if (actor != null)
        {
            actor.OnOpenFireCallback -= OnOpenFire;
            actor.OnOpenFireOverCallback -= OnOpenFireOver;
        }
    }

    /// <summary>
    /// Copies the position of agentObj onto this transform and its rotation onto actor, then writes
    /// the position back to agent.nextPosition so the two stay together.
    /// </summary>
    private void Move()
    {
        transform.position = agentObj.transform.position;
        actor.transform.rotation = agentObj.transform.rotation;
        agent.nextPosition = transform.position;
    }

    private void CheckPoisonLogic()
    {
        if (Singleton<PoisonRingManager>.Instance != null)
        {
            // Distance to the centre of the big ring; the bot is outside when maxRing is nonzero
            // and this distance is at least CurScale, and with maxRing at 0 it is always treated
            // as safe.
            float distance = Vector3.Distance(transform.position, Singleton<PoisonRingManager>.Instance.bPosSpr.transform.position);
            if (Singleton<PoisonRingManager>.Instance.maxRing != 0 && distance >= Singleton<PoisonRingManager>.Instance.CurScale)
            {
                DoPoisonRingHurtLogic(false);
            }
            else
            {
                DoPoisonRingHurtLogic(true);
            }
        }
    }

    /// <summary>
    /// Acts only outside the safe region. For example, with hurtTime 1 and 0.3-second frames,
    /// damage lands on the frame after the accumulator reaches 1.2, and 0.2 carries over.
    /// </summary>
    private void DoPoisonRingHurtLogic(bool isInSafeRegion)
    {
        if (!isInSafeRegion)
        {
            if (_elapsedTime >= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtTime)
            {
                _elapsedTime -= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtTime;
                // HP is lowered before the isDead check, so a bot already marked dead still loses
                // HP here but gets no exit or refresh.
                roleData.propDict[RolePropKey.Hp] -= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtValue;
                if (!roleData.isDead)
                {
                    if ((int)roleData.propDict[RolePropKey.Hp] <= 0)
                    {
                        // Outside AI model mode, localPlayerActor is told about the exit first;
                        // ExitGame then plays the local effects, and ClearData removes the bot
                        // from the lists.
                        if (!PlayerData.Instance.isAIModel)
                        {
                            GameMain.Instance.localPlayerActor.AIExitGame(roleData.id, 0, 0, string.Empty, Localization.Get("IDS_NAME_POISON"));
                        }
                        ExitGame(0, 0, string.Empty, Localization.Get("IDS_NAME_POISON"));
                        ClearData();
                    }
                    else
                    {
                        EncryptInt zero = 0;
                        roleInfo.RefreshHp(((int)roleData.propDict[RolePropKey.Hp] >= 0) ? roleData.propDict[RolePropKey.Hp] : zero);
                        // The damage amount is passed, not the new HP, to match RefreshHp, which
                        // subtracts what it is given.
                        GameMain.Instance.localPlayerActor.AIRefreshHp(roleData.id, Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtValue);
                    }
                }
            }
            _elapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Starts the AI at once and forces Idel, then applies the same back-to-safe-zone choice that
    /// Logic makes.
    /// </summary>
    public void ResetMaster()
    {
        isStartAI = true;
        action = EnumAIAction.Idel;
        actor.SetAction(EnumRoleAction.IDLE);
        prvPos = transform.position;
        // The cast truncates toward zero, so the 0.5 test effectively needs at least 1 unit
        // outside. For example, 10.7 from the centre with radius 10 gives 0 and no move, and
        // points inside give 0 or negative values.
        int outsideDistance = (int)(Vector3.Distance(transform.position, Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position) - Singleton<PoisonRingManager>.Instance.smallRingInfoData.radius);
        if (outsideDistance >= 0.5f)
        {
            action = EnumAIAction.MoveSafeZone;
            Vector3 outward = (transform.position - Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position).normalized;
            actor.SetAction(EnumRoleAction.RUN);
            // The target is the point on the line toward the ring centre, outsideDistance units
            // closer. For a bot 12 units from the centre with radius 10, outsideDistance is 2, so
            // it walks 2 units inward to land about on the ring edge.
            moveSafeTargetPos = transform.position - outward * outsideDistance;
            agent.isStopped = false;
            agent.SetDestination(moveSafeTargetPos);
            isNeedThink = false;
        }
    }

    /// <summary>
    /// The cooldown grows every frame in every state; Attack has no case, so the bot stays in
    /// Attack until OnOpenFireOver sets Idel.
    /// </summary>
    private void Logic()
    {
        attackCDTime += Time.deltaTime;
        switch (action)
        {
            case EnumAIAction.MoveSafeZone:
                // The second test needs exact equality, so arrival is mostly detected by the stall
                // test once the agent stops moving.
                if (Vector3.Distance(prvPos, transform.position) <= 0.02f || Vector3.Distance(transform.position, moveSafeTargetPos) <= 0f)
                {
                    InitThinkData();
                }
                prvPos = transform.position;
                break;
            case EnumAIAction.SearchRole:
                // While chasing, the bot fires on the way when the target is in range, not hidden
                // in a different grass patch, and visible past walls.
                if (targetRole != null && attackCDTime >= 1f)
                {
                    float atkDistance;
                    string weaponID = CurrentUseWeapon(out atkDistance);
                    if (atkDistance >= Vector3.Distance(transform.position, targetRole.transform.position) && (targetRole.GrassID == -1 || GrassID == targetRole.GrassID) && IsCanShoot(atkDistance, targetRole.transform.position))
                    {
                        currentUseWeaponID = weaponID;
                        if (weaponDataDict.ContainsKey(currentUseWeaponID) && weaponDataDict[currentUseWeaponID].IsCanShoot())
                        {
                            // The direction is target minus self, normalized, and the same vector
                            // goes to AIOnOpenFire along with the weapon ID.
                            ReadyOpenFireLoc(-(transform.position - targetRole.transform.position).normalized, weaponDataDict[currentUseWeaponID].skillInfo);
                            GameMain.Instance.localPlayerActor.AIOnOpenFire(roleData.id, -(transform.position - targetRole.transform.position).normalized, currentUseWeaponID);
                        }
                    }
                }
                if (Vector3.Distance(prvPos, transform.position) <= 0.02f || Vector3.Distance(transform.position, moveSafeTargetPos) <= 0f)
                {
                    InitThinkData();
                }
                prvPos = transform.position;
                break;
        }
        // Only Idel goes on to choose a new action, including an Idel that InitThinkData set in
        // the switch above during this call.
        if (action != EnumAIAction.Idel)
        {
            return;
        }
        prvPos = transform.position;
        int outsideDistance = (int)(Vector3.Distance(transform.position, Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position) - Singleton<PoisonRingManager>.Instance.smallRingInfoData.radius);
        if (outsideDistance >= 0.5f)
        {
            action = EnumAIAction.MoveSafeZone;
            Vector3 outward = (transform.position - Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position).normalized;
            actor.SetAction(EnumRoleAction.RUN);
            moveSafeTargetPos = transform.position - outward * outsideDistance;
            agent.isStopped = false;
            agent.SetDestination(moveSafeTargetPos);
            isNeedThink = false;
        }
        else
        {
            float targetDistance;
            // Targets are looked for within 30 units; the out value is the distance to the one
            // chosen.
            Role role = SearchRoleTargetRole(30f, out targetDistance);
            if (role != null)
            {
                float atkDistance;
                // If no weapon can shoot, CurrentUseWeapon returns an empty ID and 0 range, so any
                // target farther than 0 is chased.
                string weaponID = CurrentUseWeapon(out atkDistance);
                // Out of range: the bot chases by setting the agent's destination to where the
                // target stands now.
                if (atkDistance < targetDistance)
                {
                    action = EnumAIAction.SearchRole;
                    actor.SetAction(EnumRoleAction.RUN);
                    moveSafeTargetPos = role.transform.position;
                    targetRole = role;
                    agent.isStopped = false;
                    agent.SetDestination(targetRole.transform.position);
                    isNeedThink = false;
                }
                else if (attackCDTime >= 1f)
                {
                    if (role.GrassID != -1 && GrassID != role.GrassID)
                    {
                        action = EnumAIAction.SearchRole;
                        actor.SetAction(EnumRoleAction.RUN);
                        moveSafeTargetPos = role.transform.position;
                        targetRole = role;
                        agent.isStopped = false;
                        agent.SetDestination(targetRole.transform.position);
                        isNeedThink = false;
                    }
                    else if (IsCanShoot(atkDistance, role.transform.position))
                    {
                        currentUseWeaponID = weaponID;
                        if (weaponDataDict.ContainsKey(currentUseWeaponID) && weaponDataDict[currentUseWeaponID].IsCanShoot())
                        {
                            ReadyOpenFireLoc(-(transform.position - role.transform.position).normalized, weaponDataDict[currentUseWeaponID].skillInfo);
                            GameMain.Instance.localPlayerActor.AIOnOpenFire(roleData.id, -(transform.position - role.transform.position).normalized, currentUseWeaponID);
                        }
                    }
                    else
                    {
                        action = EnumAIAction.SearchRole;
                        actor.SetAction(EnumRoleAction.RUN);
                        moveSafeTargetPos = role.transform.position;
                        targetRole = role;
                        agent.isStopped = false;
                        agent.SetDestination(targetRole.transform.position);
                        isNeedThink = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts from 1 unit above this bot toward 1 unit above the target, limited to atkDistance, and
    /// looks only at the first hit. Only a Wall whose isAir is false blocks the shot; any other
    /// collider, or no hit, allows it.
    /// </summary>
    private bool IsCanShoot(float atkDistance, Vector3 targetPos)
    {
        Vector3 origin = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
        Vector3 normalized = (origin - new Vector3(targetPos.x, targetPos.y + 1f, targetPos.z)).normalized;
        Vector3 direction = -normalized;
        Ray ray = new Ray(origin, direction);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, atkDistance))
        {
            Wall wall = hitInfo.transform.gameObject.GetComponent<Wall>();
            if (wall != null && !wall.isAir)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reacts to any Bullet whose sender has a different id: it destroys the bullet, plays a hit
    /// effect and shows the panel for 5 seconds. Damage is applied only when the sender is the
    /// local player or a bot whose masterID is the local player's id.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Bullet bullet = other.transform.GetComponent<Bullet>();
        if (bullet != null)
        {
            RoleData sender = bullet.sender;
            if (sender != null && sender.id != roleData.id)
            {
                UnityEngine.Object.Destroy(bullet.gameObject);
                Singleton<SkillManager>.Instance.PlayEffectHit(transform.position);
                isShowRoleInfo = true;
                showRoleInfoTime = 0f;
                roleInfo.gameObject.SetActive(true);
                if (!sender.isAI)
                {
                    if (sender.id == GameMain.Instance.localPlayerActor.roleData.id && HurtLogic(sender, bullet.skillID))
                    {
                        ClearData();
                    }
                }
                else if (sender.masterID == GameMain.Instance.localPlayerActor.roleData.id && HurtLogic(sender, bullet.skillID))
                {
                    ClearData();
                }
            }
        }
    }

    /// <summary>
    /// Removes this bot's id from both id lists and aiActorDict before refreshing counters and
    /// checking game over, so those checks see the removal.
    /// </summary>
    public void ClearData()
    {
        if (GameMain.Instance.localPlayerActor.otherAiIdList.Contains(roleData.id))
        {
            GameMain.Instance.localPlayerActor.otherAiIdList.Remove(roleData.id);
        }
        if (GameMain.Instance.localPlayerActor.aiIdList.Contains(roleData.id))
        {
            GameMain.Instance.localPlayerActor.aiIdList.Remove(roleData.id);
        }
        GameMain.Instance.aiActorDict.Remove(roleData.id);
        GameMain.Instance.RefreshKillNumber();
        GameMain.Instance.RefreshAliveNum(0);
        GameMain.Instance.CheckGameOver();
    }

    /// <summary>
    /// Returns true only when this hit kills a bot not yet dead. Grenade damage falls off linearly:
    /// with atk 100, minimum 20, atkRangeVar 5 and distance 2.5, it is (1 - 0.5) * 80 + 20 = 60,
    /// and at distance 0 it is the full 100.
    /// </summary>
    public bool HurtLogic(RoleData data, int skillID, float distance = 0f, bool isAtkMySelf = false)
    {
        bool result = false;
        SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
        int damage = skillInfo.atk;
        if (skillInfo.itemId == "grenade")
        {
            int minDamage = (int)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("grenade_damage_min");
            damage = (int)((1f - distance / skillInfo.atkRangeVar) * (skillInfo.atk - minDamage)) + minDamage;
        }
        int hpDamage = damage;
        string atkLog = "[000000]" + DateTime.Now.ToLongTimeString() + "[-]\n" + data.nickName + "[0000ff](" + skillInfo.name + ")[-]攻击" + roleData.nickName;
        // The entry at key 6 names the item whose var2 is the share of damage absorbed by
        // Durability, parsed with the invariant culture.
        if ((int)roleData.Durability > 0 && roleData.weaponIconStateDict[6] != string.Empty)
        {
            string armorID = roleData.weaponIconStateDict[6];
            atkLog += "[ffff00](" + Singleton<DataManager>.Instance.itemDataList.itemDict[armorID].name + ")[-]\n";
            atkLog += "耐久度:[ff0000]" + roleData.Durability + "[-]---> ";
            float soakRate = float.Parse(Singleton<DataManager>.Instance.itemDataList.itemDict[armorID].var2, System.Globalization.CultureInfo.InvariantCulture);
            // For example, with damage 50 and rate 0.6: at durability 20, 20 - 30 < 0, so HP takes
            // 50 - 20 + (int)(20 * 0.4) = 38 and durability drops to 0; at durability 100, HP
            // takes (int)(50 * 0.4) = 20 and durability becomes 70.
            if ((int)roleData.Durability - damage * soakRate < 0f)
            {
                hpDamage = damage - (int)roleData.Durability + (int)((int)roleData.Durability * (1f - soakRate));
                roleData.Durability = 0;
                atkLog += "[00ff00]0[-]";
            }
            else
            {
                hpDamage = (int)(damage * (1f - soakRate));
                atkLog += "[00ff00]" + ((int)roleData.Durability - (int)(damage * soakRate)) + "[-]";
                roleData.Durability -= (int)(damage * soakRate);
            }
        }
        else
        {
            atkLog += "\n";
        }
        if (!roleData.isDead)
        {
            // On a lethal hit the stored HP is not lowered; the bot exits instead. Durability is
            // still spent when the bot is already dead.
            if ((int)roleData.propDict[RolePropKey.Hp] - hpDamage <= 0)
            {
                atkLog += "HP:[ff0000]" + roleData.propDict[RolePropKey.Hp] + "[-]--->[00ff00]0[-]";
                if (!PlayerData.Instance.isAIModel)
                {
                    GameMain.Instance.localPlayerActor.AIExitGame(roleData.id, data.id, skillID, atkLog, data.nickName);
                }
                ExitGame(data.id, skillID, atkLog, data.nickName);
                result = true;
            }
            else
            {
                atkLog += "HP:[ff0000]" + roleData.propDict[RolePropKey.Hp] + "[-]--->[00ff00]" + ((int)roleData.propDict[RolePropKey.Hp] - hpDamage) + "[-]";
                GameMain.Instance.localPlayerActor.AIRefreshHp(roleData.id, hpDamage);
                RefreshHp(hpDamage);
            }
            // The log line is kept only when the attacker is the local player.
            if (data.id == GameMain.Instance.localPlayerActor.roleData.id)
            {
                GameMain.Instance.localPlayerActor.roleData.atkLogList.Add(atkLog);
            }
        }
        return result;
    }

    /// <summary>
    /// The argument is damage to subtract, not a new HP value.
    /// </summary>
    private void RefreshHp(int hp)
    {
        roleData.propDict[RolePropKey.Hp] -= hp;
        roleInfo.RefreshHp(roleData.propDict[RolePropKey.Hp]);
    }

    public void AIRefreshHpRPC(int hp)
    {
        RefreshHp(hp);
    }

    /// <summary>
    /// Marks the bot dead, drops every weapon with num above 0 together with its durability, and
    /// shows a kill message when killerID is nonzero or a generic death message when it is zero. It
    /// does not call ClearData, so each caller does that itself. Unity destroys the object at the
    /// end of the frame, so roleData stays readable for the caller's ClearData.
    /// </summary>
    private void ExitGame(int killerID = 0, int skillID = 0, string hitSTR = "", string killName = "notoxic circle")
    {
        roleData.isDead = true;
        Dictionary<string, EncryptInt> itemNumDict = new Dictionary<string, EncryptInt>();
        foreach (AIWeaponData weaponData in weaponDataDict.Values)
        {
            if (weaponData.num > 0)
            {
                itemNumDict.Add(weaponData.itemID, weaponData.num);
            }
        }
        if (itemNumDict.Count > 0)
        {
            GameMain.Instance.DropSkillMasterClient(transform.position, itemNumDict, (int)roleData.Durability);
        }
        roleInfo.RefreshHp(0);
        string skillName = string.Empty;
        if (killerID != 0)
        {
            SkillInfoData data = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
            skillName = data.name;
            GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_KILL_REMINDER"), killName, roleData.nickName, Localization.Get(skillName)));
            Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX(data.bulletHitSfx);
        }
        else
        {
            GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_DIE_WAY"), roleData.nickName));
        }
        if (GameMain.Instance.killInfoDict.ContainsKey(killerID))
        {
            GameMain.Instance.killInfoDict[killerID].Add(roleData.nickName);
        }
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Shows the same messages and records the kill as ExitGame does, but sets no isDead and drops
    /// nothing, and it calls ClearData itself.
    /// </summary>
    public void AIExitGameRPC(int killerID = 0, int skillID = 0, string hitSTR = "", string killName = "notoxic circle")
    {
        roleInfo.RefreshHp(0);
        string skillName = string.Empty;
        if (killerID != 0)
        {
            SkillInfoData data = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
            skillName = data.name;
            GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_KILL_REMINDER"), killName, roleData.nickName, Localization.Get(skillName)));
            Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX(data.bulletHitSfx);
        }
        else
        {
            GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_DIE_WAY"), roleData.nickName));
        }
        if (GameMain.Instance.killInfoDict.ContainsKey(killerID))
        {
            GameMain.Instance.killInfoDict[killerID].Add(roleData.nickName);
        }
        UnityEngine.Object.Destroy(gameObject);
        ClearData();
    }

    public override void GrenadeHurtLogic(int skillID)
    {
    }

    /// <summary>
    /// Picks the usable weapon with the largest atkDistance; on a tie the one enumerated first
    /// stays, and when no weapon can shoot it returns an empty string with 0.
    /// </summary>
    public string CurrentUseWeapon(out float maxAtkDistance)
    {
        string result = string.Empty;
        maxAtkDistance = 0f;
        foreach (AIWeaponData weaponData in weaponDataDict.Values)
        {
            if (result == string.Empty && weaponData.IsCanShoot())
            {
                result = weaponData.itemID;
                maxAtkDistance = weaponData.skillInfo.atkDistance;
            }
            else if (weaponData.IsCanShoot() && weaponData.skillInfo.atkDistance > weaponDataDict[result].skillInfo.atkDistance)
            {
                result = weaponData.itemID;
                maxAtkDistance = weaponData.skillInfo.atkDistance;
            }
        }
        return result;
    }

    /// <summary>
    /// Nearest role within viewDistance across networked players, the local player and other bots.
    /// Only bots are filtered by grass patch. The local player uses a strict &lt; test while the
    /// others use &lt;=.
    /// </summary>
    private Role SearchRoleTargetRole(float viewDistance, out float minDistance)
    {
        // -1 marks that nothing has been found yet; it is still -1 when the method returns null.
        minDistance = -1f;
        Role result = null;
        foreach (PlayerActor player in GameMain.Instance.serverPlayerActorDict.Values)
        {
            if (player == null)
            {
                continue;
            }
            float distance = Vector3.Distance(transform.position, player.transform.position);
            if (distance > viewDistance)
            {
                continue;
            }
            if (minDistance == -1f)
            {
                minDistance = distance;
                result = player;
            }
            else if (distance < minDistance)
            {
                minDistance = distance;
                result = player;
            }
        }
        if (GameMain.Instance.localPlayerActor != null)
        {
            float distance = Vector3.Distance(transform.position, GameMain.Instance.localPlayerActor.transform.position);
            if (distance < viewDistance)
            {
                if (minDistance == -1f)
                {
                    minDistance = distance;
                    result = GameMain.Instance.localPlayerActor;
                }
                else if (distance < minDistance)
                {
                    minDistance = distance;
                    result = GameMain.Instance.localPlayerActor;
                }
            }
        }
        foreach (AIActor bot in GameMain.Instance.aiActorDict.Values)
        {
            if (bot != null && bot != this && (bot.GrassID == -1 || GrassID == bot.GrassID))
            {
                float distance = Vector3.Distance(transform.position, bot.transform.position);
                if (distance > viewDistance)
                {
                    continue;
                }
                if (minDistance == -1f)
                {
                    minDistance = distance;
                    result = bot;
                }
                else if (distance < minDistance)
                {
                    minDistance = distance;
                    result = bot;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A shot is spent only when ShootBullet reports success; if currentUseWeaponID is not a key,
    /// the indexer throws.
    /// </summary>
    private void OnOpenFire()
    {
        actor.OpenMuzzleEffect(roleData.skillID);
        if (Singleton<SkillManager>.Instance.ShootBullet(actor.muzzle, bulletDir, this))
        {
            weaponDataDict[currentUseWeaponID].Shoot();
        }
    }

    /// <summary>
    /// Only the state changes; the agent is not stopped, and Logic picks the next action on its
    /// next call.
    /// </summary>
    private void OnOpenFireOver()
    {
        action = EnumAIAction.Idel;
    }

    /// <summary>
    /// Rotates agentObj rather than actor, and Move then copies that rotation onto actor; the
    /// cooldown restarts here.
    /// </summary>
    private void ReadyOpenFireLoc(Vector3 vec, SkillInfoData skillInfo)
    {
        bulletDir = vec;
        roleData.skillID = skillInfo.id;
        agentObj.transform.rotation = Quaternion.LookRotation(bulletDir);
        action = EnumAIAction.Attack;
        actor.SetAction(skillInfo.action);
        actor.ShowCurWeaponModel(skillInfo.itemId, roleData.sex);
        isNeedThink = false;
        attackCDTime = 0f;
    }

    /// <summary>
    /// Rotates actor directly and leaves the cooldown and isNeedThink alone; useWeaponID must be a
    /// key in weaponDataDict or the lookup throws.
    /// </summary>
    public void ReadyOpenFireRPC(Vector3 vec, string useWeaponID)
    {
        currentUseWeaponID = useWeaponID;
        SkillInfoData skillInfo = weaponDataDict[useWeaponID].skillInfo;
        bulletDir = vec;
        roleData.skillID = skillInfo.id;
        actor.transform.rotation = Quaternion.LookRotation(bulletDir);
        action = EnumAIAction.Attack;
        actor.SetAction(skillInfo.action);
        actor.ShowCurWeaponModel(skillInfo.itemId, roleData.sex);
    }
}
