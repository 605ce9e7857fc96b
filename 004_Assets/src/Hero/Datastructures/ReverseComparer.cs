using System.Collections.Generic;

namespace Hero.Datastructures
{
	/// <summary>
	/// Sorts in the opposite order of the comparer it wraps.
	/// </summary>
	public class ReverseComparer<T> : IComparer<T>
	{
		private readonly IComparer<T> _comparer;

		public ReverseComparer(IComparer<T> comparer)
		{
			_comparer = comparer;
		}

		public int Compare(T x, T y)
		{
			return _comparer.Compare(y, x);
		}
	}
}
