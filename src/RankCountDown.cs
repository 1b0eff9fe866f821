/*
 * Shows a days/hours/minutes/seconds countdown split across eight single-digit Text fields.
 * setCountDownText sets the remaining time as a DateTime offset from DateTime(0). TimerManager's
 * per-second event, hooked in Start and released in OnDestroy, then steps that time down one
 * second and redraws the digits until it reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class RankCountDown : MonoBehaviour
{

    public Text day00;
    public Text day01;
    public Text hour00;
    public Text hour01;
    public Text min00;
    public Text min01;
    public Text sec00;
    public Text sec01;

    /// <summary>
    /// Remaining time, stored as an offset from DateTime(0); the calendar Day is one more than the
    /// whole days elapsed.
    /// </summary>
    private DateTime _Time;

	// Use this for initialization
	void Start ()
	{
        Singleton<TimerManager>.Instance.OnTimerBySecond += OnTimerBySecond;
    }
    void OnDestroy()
    {
        Singleton<TimerManager>.Instance.OnTimerBySecond -= OnTimerBySecond;
    }
    void OnTimerBySecond()
    {
        CountDownOneSecond(); 
    }
    // Update is called once per frame
    void Update ()
    {

    }

    public void setCountDownText(int resetTime)
    {
        // Example: 90061 seconds gives 2 January 01:01:01, which is shown as 01 day 01:01:01
        // because Day is reduced by one. A negative value throws, because AddSeconds cannot go
        // before DateTime.MinValue.
        _Time = new DateTime(0).AddSeconds(resetTime);
		// PadLeft makes each part two digits, so Substring(0,1) is the tens digit and
		// Substring(1,1) the units digit; e.g. 7 becomes "07", giving 0 and 7.
		day00.text = (_Time.Day-1).ToString().PadLeft(2, '0').Substring(0, 1);
        day01.text = (_Time.Day-1).ToString().PadLeft(2, '0').Substring(1, 1);
        hour00.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(0, 1);
        hour01.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(1, 1);
        min00.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(0, 1);
        min01.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(1, 1);
        sec00.text = _Time.Second.ToString().PadLeft(2, '0').Substring(0, 1);
        sec01.text = _Time.Second.ToString().PadLeft(2, '0').Substring(1, 1);
    }

    public void CountDownTextUpdate(int resetTime)
    {
		// Takes the same one-second step and redraw as CountDownOneSecond.
		if (_Time > new DateTime(0))
		{
			_Time = _Time.AddSeconds(-1);
			day00.text = (_Time.Day - 1).ToString().PadLeft(2, '0').Substring(0, 1);
			day01.text = (_Time.Day - 1).ToString().PadLeft(2, '0').Substring(1, 1);
	        hour00.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(0, 1);
	        hour01.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(1, 1);
	        min00.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(0, 1);
	        min01.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(1, 1);
	        sec00.text = _Time.Second.ToString().PadLeft(2, '0').Substring(0, 1);
	        sec01.text = _Time.Second.ToString().PadLeft(2, '0').Substring(1, 1);
		}
    }
    
    IEnumerator load()
    {
        yield return new WaitForSeconds(1);
   
    }

    private void CountDownOneSecond()
    {
        // This check stops the count at DateTime(0), so the display stays at all zeros instead of
        // going below zero.
        if (_Time > new DateTime(0))
        {
			_Time = _Time.AddSeconds(-1);
			day00.text = (_Time.Day - 1).ToString().PadLeft(2, '0').Substring(0, 1);
			day01.text = (_Time.Day - 1).ToString().PadLeft(2, '0').Substring(1, 1);
	        hour00.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(0, 1);
	        hour01.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(1, 1);
	        min00.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(0, 1);
	        min01.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(1, 1);
	        sec00.text = _Time.Second.ToString().PadLeft(2, '0').Substring(0, 1);
	        sec01.text = _Time.Second.ToString().PadLeft(2, '0').Substring(1, 1);
        }
    }
}
