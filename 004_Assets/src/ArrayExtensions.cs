/*
 * Returns a new array of the same length holding a shallow, element-by-element copy.
 */
using System;

public static class ArrayExtensions
{
	public static T[] Copy<T>(this T[] ts)
	{
		var newArray = new T[ts.Length];
		ts.CopyTo(newArray, 0);
		return newArray;
	}
}
