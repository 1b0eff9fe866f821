/*
 * Drives the shrinking poison circle. For each stage it loads ring data for curRing and curRing+1
 * and places the big marker (current zone) and the small marker (next zone). After motionlessTime
 * it tweens the big marker's position and scale onto the small one over mobileTime. When the scale
 * tween completes, OnArrive calls ResetData for the next stage, until curRing reaches maxRing and
 * the small marker is hidden. Update also ticks a once-per-second countdown label, and callers
 * pass the player position to RefreshPoisonDistanceInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class PoisonRingManager : Singleton<PoisonRingManager>
{
    public int maxRing;//最大环数
    public Vector3 bigDotPos;
    public Vector3 smallDotPos;
    public GameObject bPosSpr;
    public GameObject sPosSpr;
    public PoisonRingInfoData bigRingInfoData;
    public PoisonRingInfoData smallRingInfoData;
    private float distance;
    public bool isRunning;
    private float elapsedTime;
    private float secondTime = 0;//准备缩放倒计时
    private int ringReadyMoveTime;//离下一次刷新点所需要的倒计时

    public UILabel distanceLabel;//缩圈距离提示
    public UILabel shrinkLael;//缩圈时间提示

    /// <summary>
    /// Starts at 1 and is advanced by SetRingDot after each stage is laid out.
    /// </summary>
    private int curRing = 1;//当前环数

    /// <summary>
    /// Radius is written to all three axes, so x alone gives the current radius. Returns 0 when
    /// there is no marker. SmallMap reads this every frame.
    /// </summary>
    public float CurScale
    {
        get
        {
            if (bPosSpr != null)
            {
                return bPosSpr.transform.localScale.x;
            }
            return 0;
        }
    }

    public List<Vector3> bigPosList = new List<Vector3>();
    public List<Vector3> smallPosList = new List<Vector3>();

    private bool isMove;

    // Use this for initialization
	void Start () 
    {
	}	

    public void StartPoisonRing()
    {
        maxRing = Singleton<DataManager>.Instance.poisonRingInfoList.MaxRing;
        ResetData();
    }

    /// <summary>
    /// With maxRing 4, stages run 1→2, 2→3 and 3→4. When curRing then equals 4, the small marker is
    /// hidden and no new stage starts.
    /// </summary>
    private void ResetData()
    {
        if (curRing == maxRing)
        {
            sPosSpr.gameObject.SetActive(false);
            return;
        }
        elapsedTime = 0;
        isMove = false;
        bigRingInfoData = Singleton<DataManager>.Instance.poisonRingInfoList.GetPoisonRingInfoById(curRing);
        smallRingInfoData = Singleton<DataManager>.Instance.poisonRingInfoList.GetPoisonRingInfoById(curRing + 1);
        ringReadyMoveTime = bigRingInfoData.motionlessTime;
        distance = bigRingInfoData.radius - smallRingInfoData.radius;
        // The position lists are indexed by curRing - 1, so stage 1 uses element 0. Each list
        // needs one entry per stage.
        bigDotPos = bigPosList[curRing - 1];
        smallDotPos = smallPosList[curRing - 1];
        SetRingDot(); 
    }
	
    //刷新距离缩圈的距离
    public void RefreshPoisonDistanceInfo(Vector3 playerPos)
    {
        if (isRunning)
        {
            // Distance is measured from the player to the small marker's centre minus its radius,
            // truncated to an int. At 130.7 away with radius 100 it shows 30; inside the zone it
            // shows 0.
            int distance = (int)(Vector3.Distance(playerPos, sPosSpr.transform.position) - smallRingInfoData.radius);
            distanceLabel.text = string.Format(Localization.Get("IDS_DES_DISTANCE"),distance <= 0 ? 0 : distance);
        }
         
    }

    //刷新毒圈缩圈倒计时
    private void RefreshPoisonCountDownInfo()
    {
        // The counter is decremented before display, so motionlessTime 60 first shows 59. Once it
        // goes below zero, the shrinking message is shown instead.
        ringReadyMoveTime--;
        if(ringReadyMoveTime >= 0)
        {
            shrinkLael.text = string.Format(Localization.Get("IDS_DES_RESTRICTING_1"), ringReadyMoveTime);//游戏加载完毕开始倒计时
        }
        else
        {
            shrinkLael.text = Localization.Get("IDS_DES_RESTRICTING_2");//正在缩小活动范围
        }
    }

    public void SetRingDot()
    {
        if (!bPosSpr.gameObject.activeSelf)
        {
            bPosSpr.gameObject.SetActive(true);
        }
        if (!sPosSpr.gameObject.activeSelf)
        {
            sPosSpr.gameObject.SetActive(true);
        }

        isMove = false;
        isRunning = true;

        //刷新缩圈信息
        RefreshPoisonCountDownInfo();

        //大圈显示
        bPosSpr.transform.position = bigDotPos;
        bPosSpr.transform.localScale = new Vector3(bigRingInfoData.radius, bigRingInfoData.radius, bigRingInfoData.radius);

        //小圈显示
        sPosSpr.transform.position = smallDotPos;
        sPosSpr.transform.localScale = new Vector3(smallRingInfoData.radius, smallRingInfoData.radius, smallRingInfoData.radius);
        
        GameMain.Instance.smallMap.SetRingDot(smallDotPos, bigDotPos, smallRingInfoData.radius, bigRingInfoData.radius);
        // Advancing here makes the next ResetData read the following ring pair.
        curRing = curRing + 1;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (isRunning)
        {
            elapsedTime += Time.deltaTime;
            // elapsedTime is reset per stage, and isMove keeps the tweens from being started more
            // than once per stage.
            if (!isMove && elapsedTime >= bigRingInfoData.motionlessTime)
            {
                isMove = true;
                Moving();
                Scaling();
            }
            // Subtracting 1 rather than zeroing keeps the remainder, so the ticks do not drift
            // with frame time.
            secondTime += Time.deltaTime;
            if(secondTime >= 1.0f)
            {
                secondTime -= 1.0f;
                RefreshPoisonCountDownInfo();
            }
        }
	}

    private void Moving()
    {
        // Both tweens share the transform and duration, but only the scale tween carries
        // OnComplete, so the next stage starts when scaling ends.
        HOTween.Init();
        TweenParms tweenInfo = new TweenParms().Prop("position", smallDotPos).Ease(EaseType.Linear);
        HOTween.To(bPosSpr.transform, bigRingInfoData.mobileTime, tweenInfo);
    }

    //缩放
    private void Scaling()
    {
        HOTween.Init();
        TweenParms tweenInfo = new TweenParms().Prop("localScale", new Vector3(smallRingInfoData.radius, smallRingInfoData.radius, smallRingInfoData.radius)).Ease(EaseType.Linear).OnComplete(OnArrive);
        HOTween.To(bPosSpr.transform, bigRingInfoData.mobileTime, tweenInfo);
    }

    //await moving complete
    private void OnArrive()
    {
        Debug.Log("big pos x:" + bPosSpr.transform.position.x + ",y:" + bPosSpr.transform.position.y + ",z:" + bPosSpr.transform.position.z);
        ResetData();
    }
}
