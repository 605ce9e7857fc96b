// Stands in for NGUI's EventDelegate: a callback, or a method named on a target, kept in a list and run.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	[System.NonSerialized] Callback mCallback;

	// For views and copies, which fill in the target and method name.
	EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo method = null;
		for (System.Type type = target.GetType(); method == null && type != null; type = type.BaseType)
			method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		if (method == null) return false;
		method.Invoke(target, null);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}
