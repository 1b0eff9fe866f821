/*
 * Turns frame time into second, minute and hour events and an idle signal. UpdateTimer accumulates
 * unscaled time, so changing timeScale does not slow it. In Start, OnIdle is chained onto the
 * second event and counts its ticks, while any touch resets that count each frame. OnDestroy drops
 * every subscriber, including OnIdle.
 */
using UnityEngine;



public class TimerManager : Singleton<TimerManager>
{
	float _time = 0;
	int _seconds = 0;
	int _minutes = 0;

    int _idleTime = 0;

	public CommonDelegate.DelegateVoid_Void OnTimerBySecond;
	public CommonDelegate.DelegateVoid_Void OnTimerByMinute;
	public CommonDelegate.DelegateVoid_Void OnTimerByHour;

	public CommonDelegate.DelegateVoid_Void OnIdle10Seconds;

	void Start()
	{
		OnTimerBySecond += OnIdle;
	}

	protected void OnDestroy()
	{
		OnTimerBySecond = null;
		OnTimerByMinute = null;
		OnTimerByHour = null;

		OnIdle10Seconds = null;
	}

	void Update()
	{
		UpdateTimer();
        UpdateIdleTime();
	}

    private void UpdateTimer()
    {
        _time += Time.unscaledDeltaTime;

        if (_time > 1f)
        {
            // Whole seconds are taken out and the fraction is kept: 2.3 accumulated gives 2 and
            // leaves 0.3. For that frame OnTimerBySecond still fires once, while _seconds advances
            // by 2.
            int tempDeltaTimeInt = Mathf.FloorToInt(_time);


            _time -= tempDeltaTimeInt;




            if (OnTimerBySecond != null)
            {
                OnTimerBySecond();
            }

            _seconds += tempDeltaTimeInt;

            // The minute event fires once _seconds passes 60, and the remainder carries into the
            // next minute. The hour event follows the same pattern on _minutes.
            if (_seconds > 60)
            {
                _seconds -= 60;

                if (OnTimerByMinute != null)
                {
                    OnTimerByMinute();
                }
                _minutes++;

                if (_minutes > 60)
                {
                    _minutes -= 60;

                    if (OnTimerByHour != null)
                    {
                        OnTimerByHour();
                    }

                }
            }

        }
    }

    private void UpdateIdleTime()
    {
        // Only touch input counts as activity. The check runs every frame, so any touch restarts
        // the ten-tick count.
        if (Input.touchCount > 0) 
        {
            _idleTime = 0;
        }
    }

    private void OnIdle()
    {
        _idleTime++;

        // Counts OnTimerBySecond ticks, not elapsed seconds, and resets after firing, so the event
        // repeats every ten idle ticks.
        if (_idleTime == 10)
        {
            _idleTime = 0;

            if (OnIdle10Seconds != null) 
            {
                OnIdle10Seconds();
            }
        }
    }
}

#region define

/// <summary>
/// Shared delegate signatures named by their parameter and return types. TimerManager uses
/// DelegateVoid_Void for its events.
/// </summary>
public class CommonDelegate
{
	public delegate void DelegateVoid_Void();

	public delegate void DelegateVoid_String(string s);

	public delegate void DelegateVoid_String_String(string s1, string s2);

	public delegate void DelegateVoid_Bool_String(bool b, string s);

	public delegate void DelegateVoid_Bool(bool b);

	public delegate void DelegateVoid_Int(int i);

	public delegate void DelegateVoid_UInt(uint i);

	public delegate void DelegateVoid_Int_bool(int i, bool b);

	public delegate void DelegateVoid_Int_Int(int i, int j);

	public delegate void DelegateVoid_Int_Int_Float(int i, int j, float f);

	public delegate void DelegateVoid_Float(float f);

	public delegate void DelegateVoid_Int64(long i);
	public delegate void DelegateVoid_Int_Float_Bool(int i, float f, bool b);
	public delegate void DelegateVoid_Long_Long(long i, long j);
	public delegate void DelegateVoid_Vector(Vector3 v);

	public delegate long DelegateLong_Long(long l);
}

#endregion
