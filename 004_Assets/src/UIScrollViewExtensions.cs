using System.Linq;
using UnityEngine;

public static class UIScrollViewExtensions
{
	/// <summary>
	/// Centers widget inside scroll view as much as it's possible: If scrolling hasn't been restricted to the
	/// content area it centers the widget inside the visible area. Otherwise it moves it as close as possible to
	/// that position while still staying within the bounds of the scrolled content.
	/// </summary>
	public static void ScrollTo(this UIScrollView scrollView, Transform transform, bool teleport)
	{
		Vector3 offset = OffsetForCenteringAsMuchAsPossible(scrollView, transform);
		if (teleport) scrollView.MoveRelative(offset);
		else
		{
			Vector3 end = scrollView.transform.localPosition + offset;
			// A spring strength of 6 animates the panel to the target instead of jumping there.
			SpringPanel.Begin(scrollView.panel.cachedGameObject, end, 6f);
		}
	}

	public static Vector3 OffsetForCenteringAsMuchAsPossible(UIScrollView scrollView, Transform widgetToCenterOn)
	{
		Vector3[] corners = scrollView.panel.worldCorners;
		// Corners 0 and 2 are opposite corners, so their midpoint is the center of the visible
		// area in world space.
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		Vector3 worldOffset = widgetToCenterOn.position;
		// A Vector2 converts to a Vector3 with z set to 0, so the offset never moves along z.
		Vector3 offset = new Vector2();
		bool canGoHorizontally = false, canGoVertically = false;

		if (scrollView.canMoveHorizontally)
		{
			canGoHorizontally = scrollView.shouldMoveHorizontally;
			// An offset is set only on axes the scroll view can move on; the other axis stays 0.
			offset.x = center.x - worldOffset.x;
		}

		if (scrollView.canMoveVertically)
		{
			canGoVertically = scrollView.shouldMoveVertically;
			offset.y = center.y - worldOffset.y;
		}
		// No freedom to scroll there — nothing to do here
		if (scrollView.disableDragIfFits && !canGoVertically && !canGoHorizontally)
			return Vector3.zero;
		// The offset is converted to the scroll view's local space, which is the space
		// MoveRelative and the spring target use.
		Vector3 localOffset = scrollView.transform.InverseTransformVector(offset);

		// When restrictWithinPanel is enabled,
		// prevent user from scrolling past the bounds of the content
		if (scrollView.restrictWithinPanel)
		{
			Bounds b = scrollView.bounds;
			b.center += localOffset;
			// The content bounds are shifted by the proposed offset, and the constraint pulls them
			// back so no empty space shows past the content edge.
			Vector3 constraint = scrollView.panel.CalculateConstrainOffset(b.min, b.max);
			localOffset += constraint;
		}
		return localOffset;
	}
}
