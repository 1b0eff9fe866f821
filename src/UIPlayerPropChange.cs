/*
 * Shows a stat total together with a floating change amount. RefreshProp is subscribed in Awake to
 * PlayerData's refresh event and removed in OnDestroy; it writes both labels, then a coroutine
 * fades the change label out after one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class UIPlayerPropChange : MonoBehaviour
{
    public UILabel propNum;
    public UILabel propChangeNum;
    private TweenAlpha ta;

    private int curPropNum;
    private int changePropNum;

    void Awake()
    {
        PlayerData.Instance.OnRefreshPlayerInfoCallback += RefreshProp;//刷新玩家属性

        ta = propChangeNum.GetComponent<TweenAlpha>();
    }

    // Use this for initialization
    void Start()
    {

    }

    public void RefreshProp(int curPropNum, int changePropNum)
    {
        this.curPropNum = curPropNum;
        this.changePropNum = changePropNum;

        propNum.text = curPropNum.ToString();

        // Restores full opacity so that a change arriving during or after a fade is visible again.
        propChangeNum.alpha = 1;
        // A negative change carries its own minus sign, for example -5 shows as "-5".
        if (changePropNum > 0)
            propChangeNum.text = "+" + changePropNum;
        else
            propChangeNum.text = changePropNum.ToString();

        StartCoroutine(HideChangeProp());
    }

    /// <summary>
    /// Each RefreshProp call starts its own coroutine, and ResetToBeginning restarts the 0.5 second
    /// fade from 1 to 0.
    /// </summary>
    IEnumerator HideChangeProp()
    {
        yield return new WaitForSeconds(1f);
        ta.from = 1f;
        ta.to = 0f;
        ta.duration = 0.5f;
        ta.ResetToBeginning();
        ta.Play(true);
    }

    public void ChangePropOver()
    {
        propNum.text = PlayerData.Instance.gold.ToString();
    }


    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        PlayerData.Instance.OnRefreshPlayerInfoCallback -= RefreshProp;
    }
}
