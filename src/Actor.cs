/*
 * Drives a character's visible state: it forwards action changes to the Animator's "state" integer
 * and, for the local player, starts or stops the running sound; it swaps renderer shaders for
 * visible, invisible or translucent display; and it attaches weapon prefabs under hand or bosom
 * anchors. Item models are loaded once per item id into weaponDict, kept hidden and shown on
 * demand, and most of them are hidden again after one second by a coroutine tracked per item.
 * Animation events call EventOpenFire, EventOpenFireOver, EventCure and EventCast to move the
 * action on and notify subscribers through the two callbacks. Awake needs body to hold a
 * SkinnedMeshRenderer, because its first material's shader is the one restored for visible
 * display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Actor : MonoBehaviour {
    /// <summary>
    /// Invoked by EventOpenFire after the fist clean-up coroutine has been started.
    /// </summary>
    public Callback OnOpenFireCallback;
    public Callback OnOpenFireOverCallback;
    public Animator animator;
    /// <summary>
    /// Last action passed to SetAction while an animator exists; EventCast reads it to decide
    /// whether to advance.
    /// </summary>
    public EnumRoleAction curAction;
    public EnumRoleAction prvAction;
    public string curItemId;
    public GameObject l_hand;
    public GameObject r_hand;
    public GameObject bosom;
    /// <summary>
    /// Child of the current weapon where some fire effects are placed; while it is null,
    /// OpenMuzzleEffect does nothing.
    /// </summary>
    public GameObject muzzle;
    private Shader originShader;
    public GameObject body;
    /// <summary>
    /// Keyed by item id; each value is a model instance parented under a hand, created once and
    /// afterwards only toggled active.
    /// </summary>
    public Dictionary<string, GameObject> weaponDict = new Dictionary<string, GameObject>();
    // The pending hide of each item, stopped when the item is shown again.
    private Dictionary<string, Coroutine> hideWeaponRoutines = new Dictionary<string, Coroutine>();


    private void Awake() {
        this.weaponDict.Clear();
        // Captured once here; SetShader(Visibile) later puts this shader on every child renderer,
        // including renderers whose starting shader was different.
        originShader = body.GetComponent<SkinnedMeshRenderer>().materials[0].shader;
    }

    public void SetAction(EnumRoleAction action) {
        if (this.animator != null) {
            this.animator.SetInteger("state", (int)action);
            this.curAction = action;

            // Only the local player's actor controls the shared run sound, so other actors
            // changing action never start or stop it.
            if(GameMain.Instance.localPlayerActor.actor == this) {
                if(curAction == EnumRoleAction.RUN) {
                    // A move speed percent of exactly 1 picks the normal run clip; any other
                    // value, such as 0.5, picks the river clip.
                    Singleton<SoundManager>.Instance.GenerateAndPlayAudioPlayerRunSFX(GameMain.Instance.localPlayerActor.roleData.MoveSpeedPercent == 1f ? "Audio/sfx/player_run" : "Audio/sfx/player_run_river");
                } else {
                    Singleton<SoundManager>.Instance.StopAudioPlayerRunSFX();
                }
            }

        }
    }


    public void SetShader(EnumDisplayType type) {
        if (type == EnumDisplayType.Visibile) {
            // Only the first material of each renderer is changed; any further material slots keep
            // their shader.
            SkinnedMeshRenderer[] arr = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer one in arr) {
                one.materials[0].shader = this.originShader;
            }
            MeshRenderer[] arr2 = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer one in arr2) {
                one.materials[0].shader = this.originShader;
            }
        } else if (type == EnumDisplayType.InVisible) {
            SkinnedMeshRenderer[] arr = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer one in arr) {
                one.materials[0].shader = GameMain.Instance.invisibleShader;
            }
            MeshRenderer[] arr2 = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer one in arr2) {
                one.materials[0].shader = GameMain.Instance.invisibleShader;
            }
        } else if (type == EnumDisplayType.Translucent) {
            SkinnedMeshRenderer[] arr = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer one in arr) {
                one.materials[0].shader = GameMain.Instance.translucentShader;
            }
            MeshRenderer[] arr2 = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer one in arr2) {
                one.materials[0].shader = GameMain.Instance.translucentShader;
            }
        }
    }

    //-------------------------------- hand --------------------------------

    public void SetCurLeftHandWeapon(string name) {
        this.LoadWeapon(this.l_hand, name);
    }

    public void SetCurRightHandWeapon(string name, string muzzle_tx001) {
        GameObject weapon = this.LoadWeapon(this.r_hand, name);
        // A non-empty muzzle_tx001 names a child path on the new weapon, which becomes the muzzle;
        // an empty one leaves muzzle as it was.
        if (muzzle_tx001 != string.Empty) {
            this.muzzle = weapon.transform.Find(muzzle_tx001).gameObject;
        }
    }

    public void SetCurBosomHandWeapon(string name) {
        this.LoadWeapon(this.bosom, name);
    }

    /// <summary>
    /// Instantiates the loaded prefab as a child of parent and resets the local transform of each
    /// direct child of the instance, not of the instance itself.
    /// </summary>
    public GameObject LoadWeapon(GameObject parent, string name) {
        GameObject weapon = EvroLio.ResourceLoader.Load(name) as GameObject;
        GameObject childGo = NGUITools.AddChild(parent, weapon);
        foreach (Transform t in childGo.transform) {
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;
            t.localPosition = Vector3.zero;
        }
        return childGo;
    }

    //-------------------------------- 隐藏还是显示武器 ----------------------------------
    /// <summary>
    /// 设置人物武器模型
    /// </summary>
    public void SetActorWeaponModel(string itemId, RoleSex _sex) {
        // Each id is loaded at most once. If the model field for the given sex is empty, nothing
        // is added, so later show and hide calls for that id do nothing.
        if (this.weaponDict.ContainsKey(itemId) == false) {
            ItemData data = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId];
            if (_sex == RoleSex.Man) {
                if (data.model != string.Empty) {
                    // The "potion_hp_1" item goes in the left hand; every other item goes in the
                    // right hand.
                    GameObject model = LoadWeapon(itemId == "potion_hp_1" ? l_hand : r_hand, data.model);
                    model.SetActive(false);
                    this.weaponDict.Add(itemId, model);
                }
            } else {
                if (data.model_women != string.Empty) {
                    GameObject model = LoadWeapon(itemId == "potion_hp_1" ? l_hand : r_hand, data.model_women);
                    model.SetActive(false);
                    this.weaponDict.Add(itemId, model);
                }
            }
        }
    }
    /// <summary>
    /// 显示当前武器模型
    /// </summary>
    public void ShowCurWeaponModel(string itemId, RoleSex sex) {
        // Recorded even when no model exists, so the parameterless HideCurWeaponModel later
        // targets this id.
        this.curItemId = itemId;
        if (this.weaponDict.ContainsKey(itemId) == false) {
            this.SetActorWeaponModel(itemId, sex);
        }
        // A model that is already active is left alone, so its muzzle and hide timer are not reset
        // while it is shown.
        if (this.weaponDict.ContainsKey(itemId) && this.weaponDict[itemId].activeSelf == false) {
            this.muzzle = null;
            ItemData itemData = Singleton<DataManager>.Instance.itemDataList.itemDict[itemId];
            // For skill items var1 holds the skill id. The muzzle is set only if that skill's
            // child path exists on this model; otherwise it stays null.
            if (itemData.type == EnumItemType.Skill) {
                int skillID = itemData.var1;
                SkillInfoData skillInfoData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
                if (skillInfoData.muzzle_tx001 != string.Empty && this.weaponDict[itemId].transform.Find(skillInfoData.muzzle_tx001) != null) {
                    this.muzzle = this.weaponDict[itemId].transform.Find(skillInfoData.muzzle_tx001).gameObject;
                }
            }
            this.weaponDict[itemId].SetActive(true);
            // "awm" and "grenade" stay visible until something hides them, such as
            // EventOpenFireOver.
            if (itemId != "awm" && itemId != "grenade") {
                Coroutine pendingHide;
                // If a model was hidden early by EventOpenFireOver and then shown again within the
                // second, the old coroutine would otherwise hide the new showing before its own
                // second passed.
                if (this.hideWeaponRoutines.TryGetValue(itemId, out pendingHide) && pendingHide != null) {
                    StopCoroutine(pendingHide);
                }
                this.hideWeaponRoutines[itemId] = StartCoroutine(DelayHideWeaponModel(itemId));
            }
        }
    }

    /// <summary>
    /// 延迟隐藏武器模型
    /// </summary>
    private IEnumerator DelayHideWeaponModel(string itemId) {
        yield return new WaitForSeconds(1f);
        this.HideCurWeaponModel(itemId);
    }

    /// <summary>
    /// 开火特效
    /// </summary>
    public void OpenMuzzleEffect(int skillID) {
        if (this.muzzle != null) {
            SkillInfoData infoData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);
            if (infoData.effect_openfire == string.Empty) {
                return;
            }
            MuzzleEffect effect = null;
            Vector3 pos = this.transform.position;
            // Ids 2000 and 3000 to 3003 each take a different pooled effect, and any other id gets
            // none. Only 3001 places the effect at the muzzle; the others use the actor's
            // position.
            if (skillID == 2000) {
                effect = Singleton<SkillCacheManager>.Instance.GetHandGunMuzzleEffect();
            } else if (skillID == 3000) {
                effect = Singleton<SkillCacheManager>.Instance.GetAKGunMuzzleEffect();
            } else if (skillID == 3001) {
                pos = this.muzzle.transform.position;
                effect = Singleton<SkillCacheManager>.Instance.GetShotGunMuzzleEffect();
            } else if (skillID == 3002) {
                effect = Singleton<SkillCacheManager>.Instance.GetUZIGunMuzzleEffect();
            } else if (skillID == 3003) {
                effect = Singleton<SkillCacheManager>.Instance.GetSniperGunMuzzleEffect();
            }
            if (effect != null) {
                effect.transform.position = pos;
                effect.transform.localScale = Vector3.one;
                // The effect takes the actor's local rotation, not the muzzle's.
                effect.transform.localRotation = this.transform.localRotation;
                effect.gameObject.SetActive(true);
                effect.PlayerMuzzleEffect();
            }
        }
    }

    /// <summary>
    /// 隐藏当前武器模型
    /// </summary>
    public void HideCurWeaponModel() {
        // Hides whichever id was last passed to ShowCurWeaponModel.
        if (this.weaponDict.ContainsKey(this.curItemId)) {
            this.weaponDict[this.curItemId].SetActive(false);
        }
    }
    /// <summary>
    /// 隐藏武器模型
    /// </summary>
    public void HideCurWeaponModel(string itemId) {
        if (this.weaponDict.ContainsKey(itemId)) {
            this.weaponDict[itemId].SetActive(false);
        }
    }

    //-------------------------------- 动画回调函数 --------------------------------

    public void EventOpenFire() {
        // The clean-up runs 0.55 s later whether or not a callback is set.
        StartCoroutine(ClearFist());
        if (this.OnOpenFireCallback != null) {
            this.OnOpenFireCallback();
        }
    }

    // 删除拳头
    private IEnumerator ClearFist() {
        yield return new WaitForSeconds(0.55f);
        for (int i = 0; i < r_hand.transform.childCount; i++) {
            // Matches the name Unity gives an instance of a prefab named "Fist"; every such child
            // of the right hand is destroyed.
            if (r_hand.transform.GetChild(i).name == "Fist(Clone)") {
                UnityEngine.Object.Destroy(r_hand.transform.GetChild(i).gameObject);
            }
        }
    }

    public void EventOpenFireOver() {
        // Going back to IDLE through SetAction also stops the local player's run sound.
        this.SetAction(EnumRoleAction.IDLE);
        this.HideCurWeaponModel();
        if (this.OnOpenFireOverCallback != null) {
            this.OnOpenFireOverCallback();
        }
    }

    public void EventCure() {
        this.SetAction(EnumRoleAction.CURING);
    }

    public void EventCast() {
        //预防玩家死亡时，一直播放CAST动画
        if (this.curAction == EnumRoleAction.CAST) {
            // Only CAST advances to CASTING; any other current action is left unchanged.
            this.SetAction(EnumRoleAction.CASTING);
        }
    }
}
