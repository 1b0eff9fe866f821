/*
 * Spawns and times the visual side of attacks. ShootBullet turns the shooter toward dir, looks up
 * the role's skill and dispatches on atkRange. The cases are a fan of shotgun bullets, a burst
 * fired 0.1 seconds apart by a self-restarting coroutine, a fist attached to the right hand, and a
 * parabola bullet launched from the hand. Grenade and hit effects are spawned as children and
 * destroyed by coroutines after 2 and 0.4 seconds. Bullets and fists are given the sender's
 * RoleData and a skill ID.
 */
using UnityEngine;
using System.Collections;
using Photon;
using System.Collections.Generic;
using UnityEngine.AI;

public class SkillManager : Singleton<SkillManager>
{
    /// <summary>
    /// 火花
    /// </summary>
    public GameObject effectHit;
    /// <summary>
    /// 轰炸
    /// </summary>
    public GameObject effectGrenade;
    /// <summary>
    /// 狙击子弹
    /// </summary>
    public GameObject effectSniperBullet;

    public GameObject effectInfrared;

    void Start ()
    {

    }

    public bool ShootBullet(GameObject parent, Vector3 dir,Role role)
    {
        // A zero dir would make LookRotation log a warning, so the actor is reset to the identity
        // rotation instead.
        if(dir != Vector3.zero)
        {
            role.actor.transform.rotation = Quaternion.LookRotation(dir);
        }
        else
        {
            role.actor.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        int skillID = role.roleData.skillID;
        // Returns false when the role's skillID has no entry in skillInfoList. An atkRange with no
        // matching case still returns true without spawning anything.
        if (Singleton<DataManager>.Instance.skillInfoList.GetData(skillID) != null)
        {
            SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
            switch (skillInfo.atkRange)
            {
                case 1://霰弹枪范围
                    // Shotgun bullets start 0.5 above the actor's position.
                    CreateShotgunBullet(skillInfo, new Vector3(role.actor.transform.position.x, role.actor.transform.position.y + 0.5f, role.actor.transform.position.z), dir,role);
                    break;
                case 2://普通射击
                    
                    if (skillInfo.effect_bullet != string.Empty)
                    {
                        // The index starts at 1, and each burst's coroutine carries its own copy and
                        // repeats until it passes count.
                        // That fires count bullets 0.1 seconds apart; e.g. count 3 gives three
                        // shots over 0.2 seconds.
                        Quaternion rotation = role.actor.transform.rotation;
                        Vector3 pos = new Vector3(role.actor.transform.position.x, role.actor.transform.position.y + 0.5f, role.actor.transform.position.z);
                        Vector3 targetPos;
                        // For 3003 the target distance comes from roleData.sniperRange instead of
                        // atkDistance. Every burst bullet shares the start, rotation and target
                        // captured here, so later bullets do not follow the actor if it turns.
                        if (skillID != 3003)
                        {
                            targetPos = pos + dir * skillInfo.atkDistance;
                        }
                        else//狙击枪
                        {
                            targetPos = pos + dir * role.roleData.sniperRange;
                        }
                        StartCoroutine(CreateBurstsBullet(parent, role.roleData, rotation, targetPos, pos, skillInfo, 1));
                    }
                    break;
                case 3://拳头攻击
                    GameObject fistPrefab = EvroLio.ResourceLoader.Load("Prefabs/Bullet/Fist") as GameObject;
                    // The fist is parented to the right hand and scaled by 30, so it moves with
                    // the hand.
                    Fist fist = NGUITools.AddChild(role.actor.r_hand.gameObject, fistPrefab).GetComponent<Fist>();
                    fist.sender = role.roleData;
                    fist.skillID = skillID;
                    fist.transform.localScale = new Vector3(30,30,30);
                    break;
                case 5://抛物线子弹（手雷）
                    GameObject grenadePrefab = EvroLio.ResourceLoader.Load("Prefabs/Bullet/ParabolaBullet") as GameObject;
                    // The prefab is deactivated before cloning, so the clone starts inactive.
                    // InitData then runs before SetActive(true), so the bullet's enable logic sees
                    // initialized data.
                    grenadePrefab.SetActive(false);
                    ParabolaBullet parabolaBullet = NGUITools.AddChild(GameMain.Instance.bulletRoot, grenadePrefab).GetComponent<ParabolaBullet>();
                    parabolaBullet.transform.position = role.actor.r_hand.transform.position;
                    parabolaBullet.InitData(role, skillID);
                    parabolaBullet.gameObject.SetActive(true);
                    break;
            }

            return true;
        }
        return false;
    }

    public void PlayEffectGrenade(Role role, int skillID)
    {
        GameObject effect = NGUITools.AddChild(GameMain.Instance.bulletRoot.gameObject, effectGrenade.gameObject);
        effect.SetActive(true);
        // The blast appears at the role's stored scopePosition, not at the role itself.
        effect.transform.position = role.roleData.scopePosition;
        //效果音
        SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
        Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX(skillInfo.bulletSfx);

        StartCoroutine(RemoveEffectGrenade(effect.gameObject));

        // Removal is scheduled before this check, so a dead role still shows the blast and plays
        // the sound but skips GrenadeHurtLogic.
        if (!role.roleData.isDead)
        {
            role.GrenadeHurtLogic(skillID);
        }

    }

    private IEnumerator RemoveEffectGrenade(GameObject go)
    {
        yield return new WaitForSeconds(2);
        Destroy(go.gameObject);
    }

    //子弹连射
    IEnumerator CreateBurstsBullet(GameObject parent,RoleData roleData, Quaternion rotation, Vector3 targetPos, Vector3 pos, SkillInfoData skillInfo, int index)
    {
        GameObject go = null;
        // Skill 3003 uses the effectSniperBullet field, while every other skill loads its
        // effect_bullet resource on each shot.
        if (skillInfo.id != 3003)
        {
            go = EvroLio.ResourceLoader.Load(skillInfo.effect_bullet) as GameObject;
        }
        GunBullet bullet = NGUITools.AddChild(GameMain.Instance.bulletRoot.gameObject, skillInfo.id == 3003 ? effectSniperBullet : go).GetComponent<GunBullet>();
        bullet.sender = roleData;
        bullet.skillID = roleData.skillID;
        bullet.transform.rotation = rotation;
        bullet.InitBullet(pos, targetPos, skillInfo.speed);


        yield return new WaitForSeconds(0.1f);
        index += 1;
        if (index <= skillInfo.count)
        {
            StartCoroutine(CreateBurstsBullet(parent, roleData, rotation, targetPos, pos, skillInfo, index));
        }
    }


    /// <summary>
    /// 生成散射弹
    /// </summary>
    /// <param name="pos">起始发射点</param>
    /// <param name="dir">射击方向</param>
    private void CreateShotgunBullet(SkillInfoData skillInfo, Vector3 pos, Vector3 dir,Role role)
    {
        // A count below 1 spawns nothing.
        if(skillInfo.count < 1)
        {
            return;
        }
        //先计算最终点

        int atkDistance = skillInfo.atkDistance;
        Vector3 targetPos = pos + atkDistance * dir;
        //求出与x轴正方向夹平角
        float angle = Vector3.Angle(dir, Vector3.right);
        angle = role.actor.transform.forward.z > 0 ? angle : -angle;
        // An odd count adds a centre bullet aimed at targetPos. Each loop pass then adds a pair at
        // plus and minus (i+1) times atkRangeVar degrees, atkDistance away in the XZ plane,
        // keeping targetPos.y. For example, count 5 with atkRangeVar 10 gives 0, 10, -10, 20 and
        // -20.
        if (skillInfo.count % 2 == 1)
        {
            CreateSingleBullet(skillInfo, pos, targetPos,role.roleData); 
        }
        if (skillInfo.count > 1)
        {
            for (int i = 0; i < skillInfo.count / 2; i++)
            {
                float offsetX = pos.x + atkDistance * Mathf.Cos((angle + (i + 1) * skillInfo.atkRangeVar) * Mathf.Deg2Rad);
                float offsetZ = pos.z + atkDistance * Mathf.Sin((angle + (i + 1) * skillInfo.atkRangeVar) * Mathf.Deg2Rad);
                Vector3 targetPos1 = new Vector3(offsetX, targetPos.y, offsetZ);
                CreateSingleBullet(skillInfo, pos, targetPos1,role.roleData);
                float offsetX2 = pos.x + atkDistance * Mathf.Cos((angle + (i + 1) * -skillInfo.atkRangeVar) * Mathf.Deg2Rad);
                float offsetZ2 = pos.z + atkDistance * Mathf.Sin((angle + (i + 1) * -skillInfo.atkRangeVar) * Mathf.Deg2Rad);
                Vector3 targetPos2 = new Vector3(offsetX2, targetPos.y, offsetZ2);
                CreateSingleBullet(skillInfo, pos, targetPos2,role.roleData);
            }
        }
    }

    private GunBullet CreateSingleBullet( SkillInfoData skillInfo, Vector3 startPos, Vector3 targetPos, RoleData roleData)
    {
        GameObject go = EvroLio.ResourceLoader.Load(skillInfo.effect_bullet) as GameObject;
        GunBullet gunBullet = NGUITools.AddChild(GameMain.Instance.bulletRoot.gameObject, go).GetComponent<GunBullet>();
        // For skill 3001 the bullet's effect child is hidden.
        if (skillInfo.id == 3001)
        {
            gunBullet.effect.gameObject.SetActive(false);
        }
        // The bullet is configured while inactive, and ShowGunBullet makes it visible 0.1 seconds
        // later. The rest of this method still runs now, before that wait ends.
        gunBullet.gameObject.SetActive(false);
        StartCoroutine(ShowGunBullet(gunBullet));
        gunBullet.sender = roleData;
        gunBullet.skillID = skillInfo.id;
        gunBullet.transform.position = startPos;

        // The rotation is taken from this bullet's own start and target, so each fanned bullet
        // faces its own target.
        Vector3 m_Dir = (targetPos - startPos).normalized;
        Quaternion rotation = Quaternion.LookRotation(m_Dir);

        gunBullet.transform.rotation = rotation;

        gunBullet.InitBullet(gunBullet.transform.position, targetPos, skillInfo.speed);

        return gunBullet;
    }

    private IEnumerator ShowGunBullet(GunBullet bullet)
    {
        yield return new WaitForSeconds(0.1f);
        bullet.gameObject.SetActive(true);
    }

    //子弹落到目标上的火花特效
    public void PlayEffectHit(Vector3 pos)
    {
        // Hit sparks are children of this manager and are destroyed 0.4 seconds later.
        GameObject effect = NGUITools.AddChild(this.gameObject, effectHit);
        effect.transform.position = pos;
        StartCoroutine(StopEffectHit(effect));
    }

    private IEnumerator StopEffectHit (GameObject go)
    {
        yield return new WaitForSeconds (0.4f);
        Destroy(go.gameObject);
    }



    void Update ()
    {
	
	}
}
