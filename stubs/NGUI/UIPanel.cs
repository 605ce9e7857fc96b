// Stands in for NGUI's UIPanel: a group of widgets with its alpha, depth and clip region.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	// Centre x, y and size x, y of the clip region, in the panel's space.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset;

	[SerializeField] float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// The clip region moved by the clip offset.
	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	// Corners of the clip region in world space: bottom left, top left, top right, bottom right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			return new Vector3[]
			{
				transform.TransformPoint(new Vector3(x0, y0, 0f)),
				transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	// The offset that brings the rectangle from min to max (panel space) inside the clip region: a rectangle
	// wider or taller than the region is kept covering it, from the left and the top.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		Vector2 areaMin = new Vector2(cr.x - 0.5f * cr.z, cr.y - 0.5f * cr.w);
		Vector2 areaMax = new Vector2(cr.x + 0.5f * cr.z, cr.y + 0.5f * cr.w);
		Vector3 offset = Vector3.zero;

		if (max.x - min.x > areaMax.x - areaMin.x)
		{
			if (min.x > areaMin.x) offset.x = areaMin.x - min.x;
			else if (max.x < areaMax.x) offset.x = areaMax.x - max.x;
		}
		else
		{
			if (min.x < areaMin.x) offset.x = areaMin.x - min.x;
			else if (max.x > areaMax.x) offset.x = areaMax.x - max.x;
		}

		if (max.y - min.y > areaMax.y - areaMin.y)
		{
			if (max.y < areaMax.y) offset.y = areaMax.y - max.y;
			else if (min.y > areaMin.y) offset.y = areaMin.y - min.y;
		}
		else
		{
			if (max.y > areaMax.y) offset.y = areaMax.y - max.y;
			else if (min.y < areaMin.y) offset.y = areaMin.y - min.y;
		}
		return offset;
	}
}
