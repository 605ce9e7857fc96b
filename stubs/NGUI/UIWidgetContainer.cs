// Stands in for NGUI's UIWidgetContainer: the base of grids and tables, which lay out the children they list.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;

	protected virtual void Start()
	{
		Reposition();
	}

	public abstract void Reposition();

	// The children that take a place (the active ones when inactive ones hide), in the container's order.
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}
}
