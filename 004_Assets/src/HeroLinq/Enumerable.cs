/*
 * Forwards each query method to the method of the same name in System.Linq.Enumerable with the
 * same arguments, so results, laziness and exceptions are those of the standard library. Every
 * call names System.Linq.Enumerable in full because inside this class a bare Enumerable means the
 * class itself and would call back into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HeroLinq
{
	// The maker's LINQ: the query methods that the game calls, as extension methods on IEnumerable<T>.
	public static class Enumerable
	{
		public static IEnumerable<TResult> Empty<TResult>()
		{
			return System.Linq.Enumerable.Empty<TResult>();
		}

		/// <summary>
		/// A count of 0 gives an empty sequence; a negative count throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static IEnumerable<TResult> Repeat<TResult>(TResult element, int count)
		{
			return System.Linq.Enumerable.Repeat(element, count);
		}

		public static IEnumerable<int> Range(int start, int count)
		{
			// Range(3, 4) gives 3, 4, 5, 6.
			return System.Linq.Enumerable.Range(start, count);
		}

		public static IEnumerable<TSource> AsEnumerable<TSource>(this IEnumerable<TSource> source)
		{
			// Returns the same object; only the static type changes, so later calls bind to these
			// IEnumerable methods.
			return source;
		}

		public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			// Where through GroupBy are lazy: nothing runs until the result is enumerated, and
			// each enumeration runs over the source again.
			return System.Linq.Enumerable.Where(source, predicate);
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
		{
			return System.Linq.Enumerable.Select(source, selector);
		}

		public static IEnumerable<TResult> SelectMany<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TResult>> selector)
		{
			return System.Linq.Enumerable.SelectMany(source, selector);
		}

		public static IEnumerable<TResult> OfType<TResult>(this System.Collections.IEnumerable source)
		{
			// Skips nulls and items of other types.
			return System.Linq.Enumerable.OfType<TResult>(source);
		}

		public static IEnumerable<TResult> Cast<TResult>(this System.Collections.IEnumerable source)
		{
			// Throws InvalidCastException at the first item that does not convert, once the
			// sequence is enumerated.
			return System.Linq.Enumerable.Cast<TResult>(source);
		}

		public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			return System.Linq.Enumerable.Concat(first, second);
		}

		public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Distinct(source);
		}

		public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			// A set difference that also drops duplicates from first: [1, 1, 2] except [2] gives
			// [1].
			return System.Linq.Enumerable.Except(first, second);
		}

		public static IEnumerable<TSource> Skip<TSource>(this IEnumerable<TSource> source, int count)
		{
			// Skipping past the end gives nothing: Skip(5) on three items is empty, and a negative
			// count skips nothing.
			return System.Linq.Enumerable.Skip(source, count);
		}

		public static IEnumerable<TSource> Take<TSource>(this IEnumerable<TSource> source, int count)
		{
			// Zero or a negative count gives nothing; a count beyond the end gives every item.
			return System.Linq.Enumerable.Take(source, count);
		}

		public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			// A stable sort: items with equal keys keep their source order.
			return System.Linq.Enumerable.OrderBy(source, keySelector);
		}

		public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IComparer<TKey> comparer)
		{
			return System.Linq.Enumerable.OrderBy(source, keySelector, comparer);
		}

		public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return System.Linq.Enumerable.OrderByDescending(source, keySelector);
		}

		public static IEnumerable<TResult> GroupBy<TSource, TKey, TResult>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TKey, IEnumerable<TSource>, TResult> resultSelector)
		{
			// Groups come in the order in which each key first appears, and resultSelector gets
			// the key together with that group's items.
			return System.Linq.Enumerable.GroupBy(source, keySelector, resultSelector);
		}

		public static bool Any<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Any(source);
		}

		public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.Any(source, predicate);
		}

		public static bool All<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			// True for an empty sequence, since no item fails the predicate.
			return System.Linq.Enumerable.All(source, predicate);
		}

		public static bool Contains<TSource>(this IEnumerable<TSource> source, TSource value)
		{
			return System.Linq.Enumerable.Contains(source, value);
		}

		public static int Count<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Count(source);
		}

		public static int Count<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.Count(source, predicate);
		}

		public static TSource ElementAt<TSource>(this IEnumerable<TSource> source, int index)
		{
			// An index below zero or past the end throws ArgumentOutOfRangeException.
			return System.Linq.Enumerable.ElementAt(source, index);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source)
		{
			// Throws InvalidOperationException on an empty sequence; FirstOrDefault gives
			// default(T) instead.
			return System.Linq.Enumerable.First(source);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.First(source, predicate);
		}

		public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.FirstOrDefault(source);
		}

		public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.FirstOrDefault(source, predicate);
		}

		public static TSource Last<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Last(source);
		}

		public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.LastOrDefault(source, predicate);
		}

		public static TSource Aggregate<TSource>(this IEnumerable<TSource> source, Func<TSource, TSource, TSource> func)
		{
			// Uses the first item as the seed and throws InvalidOperationException when empty: [1,
			// 2, 3] with (a, b) => a + b gives 6.
			return System.Linq.Enumerable.Aggregate(source, func);
		}

		public static TAccumulate Aggregate<TSource, TAccumulate>(this IEnumerable<TSource> source, TAccumulate seed, Func<TAccumulate, TSource, TAccumulate> func)
		{
			// An empty source returns the seed unchanged.
			return System.Linq.Enumerable.Aggregate(source, seed, func);
		}

		public static int Sum(this IEnumerable<int> source)
		{
			// An empty source gives 0; a total past int.MaxValue throws OverflowException.
			return System.Linq.Enumerable.Sum(source);
		}

		public static int Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
		{
			return System.Linq.Enumerable.Sum(source, selector);
		}

		public static int Max(this IEnumerable<int> source)
		{
			// Throws InvalidOperationException on an empty source.
			return System.Linq.Enumerable.Max(source);
		}

		public static int Max<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
		{
			return System.Linq.Enumerable.Max(source, selector);
		}

		public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source)
		{
			// ToArray and ToList run the query once and copy the items, so later changes to the
			// source don't reach the result.
			return System.Linq.Enumerable.ToArray(source);
		}

		public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.ToList(source);
		}

		public static Dictionary<TKey, TElement> ToDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
		{
			// A duplicate key throws ArgumentException; a null key throws ArgumentNullException.
			return System.Linq.Enumerable.ToDictionary(source, keySelector, elementSelector);
		}
	}
}
