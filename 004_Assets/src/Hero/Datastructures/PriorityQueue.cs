using System.Collections;
using System.Collections.Generic;

namespace Hero.Datastructures
{
	/// <summary>
	/// Values kept in the order of their priorities (as the comparer sorts them), values of the same priority in
	/// the order they were enqueued. Enumerates the pairs of priority and value from the first to the last.
	/// </summary>
	public class PriorityQueue<TPriority, TValue> : IEnumerable<KeyValuePair<TPriority, TValue>>
	{
		private readonly List<KeyValuePair<TPriority, TValue>> _items = new List<KeyValuePair<TPriority, TValue>>();
		private readonly IComparer<TPriority> _comparer;

		public PriorityQueue(IComparer<TPriority> comparer)
		{
			_comparer = comparer;
		}

		public void Enqueue(TPriority priority, TValue value)
		{
			int index = _items.Count;
			while (index > 0 && _comparer.Compare(_items[index - 1].Key, priority) > 0)
				index--;
			_items.Insert(index, new KeyValuePair<TPriority, TValue>(priority, value));
		}

		public void Clear()
		{
			_items.Clear();
		}

		public IEnumerator<KeyValuePair<TPriority, TValue>> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
