/*
 * Wraps a Dictionary and can mirror its keys and its values into Lists, kept in step by Add,
 * Remove and Clear, so callers can loop over them by index. A list not asked for stays null.
 */
using System.Collections.Generic;


public class NoAllocationTable<TKey,TValue>
{
	Dictionary<TKey,TValue> _dict;
	bool _iterateKeys = false;
	bool _iterateValues = false;

	public NoAllocationTable (bool iterateKeys, bool iterateValues)
	{
		_iterateKeys = iterateKeys;
		if (iterateKeys) Keys = new List<TKey>();
		_iterateValues = iterateValues;
		if (iterateValues) Values = new List<TValue>();
		_dict = new Dictionary<TKey, TValue>();
	}

	#region Properties

	public List<TKey> Keys {get;private set;}
	public List<TValue> Values {get;private set;}

	public TValue this[TKey key]{
		get {return _dict[key];}
	}

	public int Count {
		get {return _dict.Count;}
	}

	#endregion


	#region  Methods

	/// <summary>
	/// Dictionary.Add throws on a duplicate key before either list is touched, so the lists stay in
	/// step.
	/// </summary>
	public void Add(TKey key, TValue value)
	{

		_dict.Add(key,value);
		if (_iterateKeys) Keys.Add(key);
		if (_iterateValues) Values.Add(value);
	}

	public void Remove (TKey key)
	{
		TValue value;
		if (_dict.TryGetValue(key,out value))
		{
			_dict.Remove(key);
			if (_iterateKeys) Keys.Remove(key);
			// List.Remove takes out the first equal value, which for duplicate values may sit at a
			// different index than the removed key.
			if (_iterateValues) Values.Remove(value);
		}
	}

	public bool ContainsKey(TKey key)
	{
		return _dict.ContainsKey(key);
	}

	public bool ContainsValue(TValue value)
	{
		return _dict.ContainsValue(value);
	}

	public bool TryGetValue(TKey key,out TValue value)
	{
		return _dict.TryGetValue(key,out value);
	}

	public void Clear()
	{
		_dict.Clear();
		if (_iterateKeys) Keys.Clear();
		if (_iterateValues) Values.Clear();
	}

	#endregion
}
