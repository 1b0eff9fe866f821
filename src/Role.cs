/*
 * Holds one role's scene references and player data. GrassID and HouseID read and write through
 * roleData. With no roleData assigned, both getters return -1 and both setters do nothing.
 * GrenadeHurtLogic is a virtual hook with an empty body here, and SkillManager.PlayEffectGrenade
 * calls it for roles that are not dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Role : Photon.PunBehaviour {
    public Actor actor;
    public RoleInfo roleInfo;
    public CharacterController ac;
    public RoleData roleData;
    public GameObject shadow;
    public GameObject wave;
    /// <summary>
    /// 显示玩家信息
    /// </summary>
    public bool isShowRoleInfo = false;

    public int GrassID {
        get
        {
            if (roleData == null)
            {
                return -1;
            }
            return roleData.grassID;
        }
        set
        {
            if (roleData != null)
            {
                roleData.grassID = value;
            }
        }
    }
    public int HouseID {
        get
        {
            if (roleData == null)
            {
                return -1;
            }
            return roleData.houseID;
        }
        set
        {
            if (roleData != null)
            {
                roleData.houseID = value;
            }
        }
    }

    public List<int> houseIDList = new List<int>();


    void Awake() {

        }

    public virtual void GrenadeHurtLogic (int skillID) {
    }
    
}
