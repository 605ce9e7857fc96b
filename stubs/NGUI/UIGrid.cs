// Stands in for NGUI's UIGrid: lays its children out in cells of a fixed size, a number of them per line.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void AddChild(Transform trans)
	{
		// A null trans throws here, where NGUI's UIGrid.AddChild ignores a null.
		trans.parent = transform;
		Reposition();
	}

	// Takes the child out of the layout and lays out the others; true when it was there.
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	public override void Reposition()
	{
		ResetPosition(GetChildList());
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float width = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
		float height = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
		float fx = Mathf.Lerp(0f, width, po.x);
		float fy = Mathf.Lerp(-height, 0f, po.y);
		foreach (Transform t in list)
		{
			Vector3 p = t.localPosition;
			p.x -= fx;
			p.y -= fy;
			t.localPosition = p;
		}
	}
}
