/*
 * Shows a role's name and health bar. The fill is hp divided by the global config "hp" value, so
 * 50 over 200 gives 0.25.
 */
using UnityEngine;

public class RoleInfo : MonoBehaviour {
    public UISprite hpSpr;
    //角色名字
    public UILabel nameLabel;

    void Start() {
    }

    public void RefreshHp(EvroLio.RuntimeDataProtection.EncryptInt hp) {
        hpSpr.fillAmount = (int)hp / ((int)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("hp") * 1.0f);
    }
}
