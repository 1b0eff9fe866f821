using UnityEngine;
using System.Collections.Generic;

public class UISkillInfo : MonoBehaviour
{
    /// <summary>
    /// 技能按钮父类
    /// </summary>
    public GameObject skillNode;
    /// <summary>
    /// 主技能的Root
    /// </summary>
    public GameObject skillLayer;
    /// <summary>
    /// 副技能的Root
    /// </summary>
    public GameObject assistSkillLayer;
    /// <summary>
    /// 主技能的icon
    /// </summary>
    public List<GameObject> mainSkillIconList = new List<GameObject>();
    /// <summary>
    /// 副技能的icon
    /// </summary>
    public List<GameObject> assistSkillIconList = new List<GameObject>();

    public List<GameObject> iconList = new List<GameObject>();

    void Start()
    {

    }

    public void InitData()
    {
    }

}
