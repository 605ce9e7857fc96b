// Stands in for NGUI's UIWidget: a rectangle of the UI with its colour, size, pivot and depth.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	// Corners in the widget's own space: bottom left, top left, top right, bottom right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * width;
			float y0 = -offset.y * height;
			float x1 = x0 + width;
			float y1 = y0 + height;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < corners.Length; ++i) corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	protected override Vector3[] cornersInParent
	{
		get
		{
			Vector3[] corners = localCorners;
			Vector3 p = transform.localPosition;
			Vector3 s = transform.localScale;
			for (int i = 0; i < corners.Length; ++i) corners[i] = p + Vector3.Scale(corners[i], s);
			return corners;
		}
	}

	protected override void OnAnchor(float left, float bottom, float right, float top, bool horizontal, bool vertical)
	{
		Vector3 p = transform.localPosition;
		Vector3 s = transform.localScale;
		Vector2 offset = pivotOffset;
		if (horizontal && s.x != 0f)
		{
			width = Mathf.Max(2, Mathf.RoundToInt((right - left) / s.x));
			p.x = left + offset.x * width * s.x;
		}
		if (vertical && s.y != 0f)
		{
			height = Mathf.Max(2, Mathf.RoundToInt((top - bottom) / s.y));
			p.y = bottom + offset.y * height * s.y;
		}
		transform.localPosition = p;
	}

	// Puts the widget on whole pixels.
	public virtual void MakePixelPerfect()
	{
		// Only x and y are rounded here; NGUI's UIWidget also rounds z and sets the x and y scale
		// to plus or minus one.
		Vector3 p = transform.localPosition;
		p.x = Mathf.Round(p.x);
		p.y = Mathf.Round(p.y);
		transform.localPosition = p;
	}
}
