using System;
using System.Collections.Generic;

/// <summary>
/// Items that run until their server time (recoveries, item upgrades, province unlocks), by id; tells
/// <see cref="_OnQueuedItemCompleted"/> when an item's time has come.
/// </summary>
public class UpgradeQueue<T> where T : IUpgradeQueueItem
{
	public Action<string> _OnQueuedItemCompleted;

	private string _name;
	private TimerController _timerController;
	private Dictionary<string, T> _items = new Dictionary<string, T> ();

	public UpgradeQueue (string name)
	{
		_name = name;
	}

	public void Init (TimerController timerController)
	{
		_timerController = timerController;
	}

	public void Add (string id, T item)
	{
		// Adding an existing id replaces both its item and its timer.
		Stop (id);
		_items [id] = item;
		// The timer id carries the queue name, so queues sharing a TimerController don't clash.
		// For example, name Q and id a1 give "Q.a1".
		_timerController.ScheduleEvent (0f, () => Complete (id), item.GetAvailableAt (), TimerId (id));
	}

	/// <summary>
	/// Stops the item's timer; the item stays in the queue.
	/// </summary>
	public void Stop (string id)
	{
		// Before Init or after Destroy there is no controller, and only the dictionary changes.
		if (_timerController != null) {
			_timerController.UnScheduleEvent (TimerId (id));
		}
	}

	public void Remove (string id)
	{
		Stop (id);
		_items.Remove (id);
	}

	public void Clear ()
	{
		// The keys are copied because Remove changes the dictionary during the loop.
		foreach (string id in new List<string> (_items.Keys)) {
			Remove (id);
		}
	}

	public void Destroy ()
	{
		Clear ();
		_OnQueuedItemCompleted = null;
		_timerController = null;
	}

	public bool HasItems ()
	{
		return _items.Count > 0;
	}

	public bool HasItem (string id)
	{
		return _items.ContainsKey (id);
	}

	public bool Contains (string id)
	{
		return _items.ContainsKey (id);
	}

	public T GetItem (string id)
	{
		T item;
		// Gives default(T) when the id is missing.
		_items.TryGetValue (id, out item);
		return item;
	}

	public List<T> GetItems ()
	{
		// Returns a copy, so changing the list leaves the queue unchanged.
		return new List<T> (_items.Values);
	}

	private void Complete (string id)
	{
		// The item stays queued after its time has come. The listener decides whether to remove
		// it.
		if (_OnQueuedItemCompleted != null) {
			_OnQueuedItemCompleted (id);
		}
	}

	private string TimerId (string id)
	{
		return _name + "." + id;
	}
}
