using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls scheduled events from its Update: after a delay in game time, at a unix timestamp (the game's
/// clock, HeroTime), or again and again at an interval. An event with an id replaces nothing; UnScheduleEvent
/// removes all the events of that id.
/// </summary>
public class TimerController : MonoBehaviour
{
	public enum ROUND_TO
	{
		NEXT_SECOND
	}

	class TimerEvent
	{
		public string id;
		public float dueTime;
		public double dueTimestamp;
		public float interval;
		public Action callback;
	}

	static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	readonly List<TimerEvent> _events = new List<TimerEvent>();

	public static int ConvertToUnixTimestamp(DateTime date)
	{
		// Truncates toward zero: 1.9 seconds past the epoch gives 1.
		return (int)(date.ToUniversalTime() - Epoch).TotalSeconds;
	}

	public static DateTime ConvertFromUnixTimestamp(double timestamp)
	{
		return Epoch.AddSeconds(timestamp);
	}

	public void ScheduleEvent(float delay, Action callback, double timestamp = 0, string id = null)
	{
		// A timestamp of 0 adds no clock condition, since the clock is never below it.
		_events.Add(new TimerEvent { id = id, dueTime = Time.time + delay, dueTimestamp = timestamp, callback = callback });
	}

	public void ScheduleEvent(float delay, ROUND_TO round, Action callback, string id)
	{
		// Rounds the due game time up to a whole second: 12.3 + 2 gives 15.
		_events.Add(new TimerEvent { id = id, dueTime = Mathf.Ceil(Time.time + delay), callback = callback });
	}

	public void ScheduleRecurringEvent(float interval, Action callback, string id)
	{
		// An interval of 0 or less makes it fire once, like a plain event.
		_events.Add(new TimerEvent { id = id, dueTime = Time.time + interval, interval = interval, callback = callback });
	}

	// the callback gets the argument when the event comes
	public void ScheduleEvent(float delay, Action<string> callback, string argument, double timestamp, string id)
	{
		ScheduleEvent(delay, () => callback(argument), timestamp, id);
	}

	public void ScheduleRecurringEvent(float interval, Action<string> callback, string argument, string id)
	{
		ScheduleRecurringEvent(interval, () => callback(argument), id);
	}

	public void UnScheduleEvent(string id)
	{
		// With a null id, this removes every event scheduled without an id.
		_events.RemoveAll(e => e.id == id);
	}

	void Update()
	{
		double now = HeroTime.UtcNowUnixFractionalSeconds;
		// Loops over a copy so callbacks can schedule or unschedule events while it runs.
		foreach (var e in _events.ToArray())
		{
			// Skips events that an earlier callback in this frame removed.
			if (!_events.Contains(e) || Time.time < e.dueTime || now < e.dueTimestamp)
			{
				continue;
			}
			// The due time is moved, or the event removed, before the callback, so a throwing
			// callback does not fire again next frame.
			if (e.interval > 0)
			{
				// Counted from this frame, so lateness adds up over the repeats.
				e.dueTime = Time.time + e.interval;
			}
			else
			{
				_events.Remove(e);
			}
			e.callback();
		}
	}
}
