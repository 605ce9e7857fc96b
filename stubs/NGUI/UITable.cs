// Stands in for NGUI's UITable: lays its children out in columns and rows as large as their widgets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out children as NGUI's UITable does, but Reposition here has no keepWithinPanel or
/// onReposition: it never keeps the table inside its panel and never calls back once the children
/// are placed.
/// </summary>
public class UITable : UIWidgetContainer
{
	public enum Direction
	{
		Down,
		Up,
	}

	public int columns;
	public Direction direction = Direction.Down;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
	public Vector2 padding = Vector2.zero;

	public override void Reposition()
	{
		RepositionVariableSize(GetChildList());
	}

	// Each column as wide as its widest child, each row as tall as its tallest, padding around each cell.
	protected virtual void RepositionVariableSize(List<Transform> children)
	{
		if (children.Count == 0) return;
		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		Bounds[] perCol = new Bounds[cols];
		Bounds[] perRow = new Bounds[rows];

		for (int i = 0; i < children.Count; ++i)
		{
			Transform child = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child, !hideInactive);
			Vector3 scale = child.localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			bounds[i] = b;
			perCol[i % cols].Encapsulate(b);
			perRow[i / cols].Encapsulate(b);
		}

		Vector2 align = NGUIMath.GetPivotOffset(cellAlignment);
		float xOffset = 0f, yOffset = 0f;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = bounds[i];
			Bounds bc = perCol[i % cols];
			Bounds br = perRow[i / cols];

			Vector3 v = t.localPosition;
			v.x = xOffset + padding.x + b.extents.x - b.center.x;
			v.x += Mathf.Lerp(0f, bc.size.x - b.size.x, align.x);
			if (direction == Direction.Down)
			{
				v.y = -yOffset - padding.y - b.extents.y - b.center.y;
				v.y -= Mathf.Lerp(br.size.y - b.size.y, 0f, align.y);
			}
			else
			{
				v.y = yOffset + padding.y + b.extents.y - b.center.y;
				v.y += Mathf.Lerp(0f, br.size.y - b.size.y, align.y);
			}
			t.localPosition = v;

			xOffset += bc.size.x + padding.x * 2f;
			if ((i + 1) % cols == 0)
			{
				xOffset = 0f;
				yOffset += br.size.y + padding.y * 2f;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		Bounds all = NGUIMath.CalculateRelativeWidgetBounds(transform);
		float fx = Mathf.Lerp(0f, all.size.x, po.x);
		float fy = Mathf.Lerp(-all.size.y, 0f, po.y);
		foreach (Transform t in children)
		{
			Vector3 p = t.localPosition;
			p.x -= fx;
			p.y -= fy;
			t.localPosition = p;
		}
	}
}
