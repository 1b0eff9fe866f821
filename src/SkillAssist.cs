/*
 * Lays out the on-screen aiming aid for the local player's current skill. InitSkillAssistInfo
 * clears old direction markers and sizes the range ring to atkDistance. It then picks one of three
 * modes: a movable scope cursor when atkRange is 5, a growing aim line for skill 3003, or fanned
 * direction markers for any other skill. In the marker mode it also auto-aims at the nearest
 * player or AI in range. MoveScope and GetScopePosition serve the scope mode, while Update and
 * SniperRange serve the line mode. The isScale flag is shared between InitSkillAssistInfo and
 * Update.
 */
using UnityEngine;

public class SkillAssist : MonoBehaviour
{
    /// <summary>
    /// 移动游标可以触发的范围
    /// </summary>
    public GameObject skillRnage;
    /// <summary>
    /// 散射出来的点的本地父类
    /// </summary>
    public GameObject dirParent;
    /// <summary>
    /// 散射出来的点的克隆模板
    /// </summary>
    public UITexture dirTextureClone;
    /// <summary>
    /// 游标
    /// </summary>
    public UITexture scope;
    /// <summary>
    /// 瞄准线
    /// </summary>
    public UITexture line;
    
    /// <summary>
    /// Set by InitSkillAssistInfo and read by MoveScope and Update, so those need that call first.
    /// </summary>
    private SkillInfoData skillInfo;

    /// <summary>
    /// True only while the 3003 range ring and aim line are growing; Update clears it once the ring
    /// reaches atkDistance.
    /// </summary>
    private bool isScale = false;
    private bool _isCanMoveScope = false;

    public bool IsCanMoveScope {
        get
        {
            return _isCanMoveScope;
        }
        set
        {
            _isCanMoveScope = value;
        }
    }

	void Start ()
    {
	
	}

    public void InitSkillAssistInfo(SkillInfoData data)
    {
        skillInfo = data;
        isScale = false;
        //先清除射线
        for (int i = 0; i < dirParent.transform.childCount; i++)
        {
            if (dirParent.transform.GetChild(i).gameObject != line.gameObject)
            {
                // Destroy takes effect at the end of the frame, so childCount and the indices stay
                // stable during this loop. The line child is kept because the 3003 mode reuses it.
                Destroy(dirParent.transform.GetChild(i).gameObject);
            }
        }

        // The ring is scaled to atkDistance on all three axes; the 3003 branch resets it to one so
        // Update can grow it back.
        skillRnage.transform.localScale = new Vector3(data.atkDistance, data.atkDistance, data.atkDistance);
        line.gameObject.SetActive(false);

       
        if (skillInfo.atkRange == 5)//抛物线出现光标
        {
            IsCanMoveScope = true;
            scope.gameObject.SetActive(true);
            // The scope is sized as a diameter: atkRangeVar 100 gives a 200 by 200 cursor.
            int atkRange = 2 * data.atkRangeVar;
            scope.height = scope.width = atkRange;
        }
        else
        {
            IsCanMoveScope = false;
            scope.gameObject.SetActive(false);
            if (skillInfo.id == 3003)//狙击枪
            {
                isScale = true;
                skillRnage.transform.localScale = Vector3.one;
                line.height = line.width = 1;
                line.transform.localScale = new Vector3(0.3f, 0.5f, 1);
                line.gameObject.SetActive(true);
                // The marker parent is tilted 90 degrees on X and turned by the actor's negated Y
                // angle, so its children follow the actor's facing.
                float angle = -GameMain.Instance.localPlayerActor.actor.transform.localEulerAngles.y;
                dirParent.transform.rotation = Quaternion.Euler(90,0, angle);
            }
            else
            {

                //创建散射点
                if (data.count % 2 == 1)
                {
                    // An odd count adds one marker straight ahead at angle 0, and the loop then
                    // adds pairs at multiples of atkRangeVar. For example, count 3 with
                    // atkRangeVar 15 gives 0, 15 and -15 degrees; count 4 gives 15, -15, 30 and
                    // -30 with no centre marker.
                    CreateDirPrompt(data, 0);
                }
                if (data.count > 1)
                {
                    for (int i = 0; i < data.count / 2; i++)
                    {

                        CreateDirPrompt(data, (i + 1) * data.atkRangeVar);
                        CreateDirPrompt(data, (i + 1) * -data.atkRangeVar);
                    }
                }
                bool isEnemy = false;//是否出现了敌人

                // A minDistance of -1 means no target yet. The first target in range takes the
                // slot, and later ones replace it only when strictly closer, so ties keep the
                // earlier one.
                float minDistance = -1;
                Vector3 enemyVec = Vector3.zero;
                foreach (PlayerActor p in GameMain.Instance.serverPlayerActorDict.Values)
                {

                    if (p != null)
                    {
                        // A target with a GrassID other than -1 is skipped unless the local player
                        // has the same GrassID; targets with GrassID -1 are never skipped by this
                        // check.
                        if (p.GrassID != -1 && GameMain.Instance.localPlayerActor.GrassID != p.GrassID) continue;
                        float distance =  Vector3.Distance(GameMain.Instance.localPlayerActor.transform.position, p.transform.position);
                        if (distance <= data.atkDistance)
                        {
                            if (minDistance == -1)
                            {
                                minDistance = distance;
                                enemyVec = p.transform.position;
                                isEnemy = true;

                            }
                            else
                            {
                                if (distance < minDistance)
                                {
                                    minDistance = distance;
                                    enemyVec = p.transform.position;
                                    isEnemy = true;
                                }

                            }
                        }
                    }
                }
                // AI actors go through the same grass filter and nearest-target rule, so the final
                // pick is the closest across both dictionaries.
                foreach (AIActor ai in GameMain.Instance.aiActorDict.Values)
                {
                    if (ai.GrassID != -1 && GameMain.Instance.localPlayerActor.GrassID != ai.GrassID) continue;
                    if (ai.transform != null)
                    {
                        float distance = Vector3.Distance(GameMain.Instance.localPlayerActor.transform.position, ai.transform.position);
                        if (distance <= data.atkDistance)
                        {
                            if (minDistance == -1)
                            {
                                minDistance = distance;
                                enemyVec = ai.transform.position;
                                isEnemy = true;
                              
                            }
                            else
                            {
                                if (distance < minDistance)
                                {
                                    minDistance = distance;
                                    enemyVec = ai.transform.position;
                                    isEnemy = true;

                                }

                            }
                        }
                    }
                }
                // Because enemyVec starts as Vector3.zero, a target standing exactly at the world
                // origin is not aimed at here.
                if (isEnemy && enemyVec != Vector3.zero)
                {
                    // dir points from the target back to the player, so -dir is the aim direction
                    // used for the assist rotation and the stored bullet direction.
                    Vector3 dir = (GameMain.Instance.localPlayerActor.transform.position - enemyVec).normalized;
                    GameMain.Instance.SetSkillAssistDir(Quaternion.LookRotation(-dir), false);
                    GameMain.Instance.localPlayerActor.opModel = EnumAttackDir.Enemy;
                    GameMain.Instance.localPlayerActor.bulletDir = -dir;
                }
                // With no target, the markers fall back to the actor's facing, the same way as in
                // the 3003 branch.
                if (!isEnemy)
                {
                    float angle = -GameMain.Instance.localPlayerActor.actor.transform.localEulerAngles.y;
                    dirParent.transform.rotation = Quaternion.Euler(90, 0, angle);
                }
            }

        }

    }

    private void CreateDirPrompt(SkillInfoData data, float angle)
    {
        // The "fist" item gets no direction markers, so only the range ring shows.
        if(data.itemId == "fist")
        {
            return;
        }
        // Each marker is a clone of dirTextureClone under dirParent, stretched to atkDistance and
        // turned on Z by angle degrees. The clear loop in InitSkillAssistInfo removes these clones
        // on the next call.
        UITexture tex = NGUITools.AddChild(dirParent.gameObject, dirTextureClone.gameObject).GetComponent<UITexture>();
        tex.gameObject.SetActive(true);
        tex.transform.localScale = new Vector3(0.5f, 1, 1);
        tex.height = data.atkDistance;
        tex.transform.localEulerAngles = new Vector3(0, 0, angle);

    }
    public void MoveScope(Vector3 pos)
    {
        // pos is multiplied by atkDistance, so (0.5, 0, 0) with atkDistance 8 gives the local
        // position (4, 0, 0).
        scope.transform.localPosition = pos * skillInfo.atkDistance;
    }
    public Vector3 GetScopePosition()
    {
        // Returns the world position, while MoveScope sets the local one.
        return scope.transform.position;
    }

    public float SniperRange()
    {
        // Doubles the line's Y scale, so a Y scale of 3 gives 6.
        return line.transform.localScale.y * 2;
    }

    void Update () {
	    if(isScale)
        {
            // Each frame the ring grows by 12 units per second on every axis, and the line's Y
            // scale grows by 6 per second. Starting from 1 and 0.5, the line stays at half the
            // ring, so atkDistance 24 takes about 1.9 seconds.
            this.skillRnage.transform.localScale += new Vector3(Time.deltaTime * 3 * 2 * 2, Time.deltaTime * 3 * 2 * 2, Time.deltaTime * 3 * 2 * 2);
            line.transform.localScale += new Vector3(0, Time.deltaTime * 1.5f * 2 * 2, 0);
            // Once the ring reaches atkDistance it is clamped and growth stops, but the line keeps
            // its last scale. That leaves SniperRange at about atkDistance, or slightly above it
            // by one frame's growth.
            if (this.skillRnage.transform.localScale.x >=  skillInfo.atkDistance)
            {
                this.skillRnage.transform.localScale = new Vector3(skillInfo.atkDistance,
                    skillInfo.atkDistance,
                    skillInfo.atkDistance);
                isScale = false;
                GameMain.Instance.cameraStretch.StopStretch();
            }
        }
	}
}
