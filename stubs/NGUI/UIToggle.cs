// Stands in for NGUI's UIToggle: a checkbox, or one of a group of which one at a time is on; a click turns it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> list = new List<UIToggle>();

	// The toggle whose onChange runs.
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mValue : startsActive; }
		set { Set(value); }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		mStarted = true;
		mValue = !startsActive;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) Set(group != 0 || !mValue);
	}

	// Turns the toggle on or off; turning it on turns off the others of its group.
	public void Set(bool state)
	{
		if (!mStarted)
		{
			startsActive = state;
			return;
		}
		if (mValue == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group) other.Set(false);
		}
		mValue = state;
		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}
}
