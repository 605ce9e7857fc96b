/*
 * Counts down in a label once per second from a remaining-time function, either a supplied one or
 * a counter closure. Each start stops any running countdown first. OnEnable restarts the countdown
 * when time remains, and the label ends at zero once time runs out or the object goes inactive.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerWidget : MonoBehaviour
{
    IEnumerator _timer;

    public UILabel TimerLabel;
	private Func<int> getRemainingTime;
	private bool _displayDays;

	void OnEnable()
	{
		if (getRemainingTime != null && getRemainingTime() > 0)
		{
			StartCountdown();
		}
	}

	private void StartCountdown()
	{
		StopTimer();
		_timer = LocalTimer();
		
		// When inactive, the coroutine is only prepared; OnEnable starts a fresh one later.
		if (gameObject.activeInHierarchy)
		{	
			StartCoroutine(_timer);
		}
	}

	public void StartTimer(int time)
	{
		// Send in the time as the initial parameter then subtract one. AKA A clouser!
		int counter = time + 1;
		getRemainingTime = () =>
		{
			counter--;
			return counter;
		};
		StartCountdown();
	}

	public void StartTimer(Func<int> getRemainingTime, bool displayDays = false)
	{
		_displayDays = displayDays;
		this.getRemainingTime = getRemainingTime;
		StartCountdown();
	}

	public void StopTimer()
	{
		if (_timer != null)
		{
			StopCoroutine(_timer);
			_timer = null;
		}
	}

	private IEnumerator LocalTimer()
	{
		int remainingTime = getRemainingTime();

		// Reads the time again after each one-second wait; any value of zero or less ends the
		// loop.
		while (gameObject.activeSelf && remainingTime > 0)
		{
			if (_displayDays)
			{
				TimerLabel.text = StringUtils.TransformSecondsIntoTimeString2(remainingTime);
			}
			else
			{
				TimerLabel.text = StringUtils.TransformSecondsIntoTimeString(remainingTime);
			}

			yield return new WaitForSeconds(1f);

			remainingTime = getRemainingTime();
		}
		// After the loop the label is always set to zero, whether time ran out or the object went
		// inactive.
		if (_displayDays)
		{
			TimerLabel.text = StringUtils.TransformSecondsIntoTimeString2(0);
		}
		else
		{
			TimerLabel.text = StringUtils.TransformSecondsIntoTimeString(0);
		}
	}
}
