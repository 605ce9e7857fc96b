// Stands in for NGUI's UIScrollView: moves its content within its panel's clip region.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;

	public delegate void OnDragNotification();

	// Called when the user starts dragging the content (the stand-in takes no drags).
	public OnDragNotification onDragStarted;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// The bounds of the content, in the scroll view's space, measured each time they are read.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }
	public bool shouldMoveHorizontally { get { return bounds.size.x > panel.finalClipRegion.z; } }
	public bool shouldMoveVertically { get { return bounds.size.y > panel.finalClipRegion.w; } }

	// Nothing kept to forget: the bounds are measured when read.
	public void InvalidateBounds()
	{
	}

	// Moves the content by the given offset; the clip region stays where it was on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// Brings the content's top left corner to the clip region's top left corner.
	public void ResetPosition()
	{
		Bounds b = bounds;
		Vector4 cr = panel.finalClipRegion;
		Vector3 offset = Vector3.zero;
		if (canMoveHorizontally) offset.x = (cr.x - 0.5f * cr.z) - b.min.x;
		if (canMoveVertically) offset.y = (cr.y + 0.5f * cr.w) - b.max.y;
		MoveRelative(offset);
	}

	// Moves the content back within the clip region, at once or springing; true when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (!canMoveHorizontally) constraint.x = 0f;
		if (!canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (instant) MoveRelative(constraint);
		else SpringPanel.Begin(gameObject, transform.localPosition + constraint, 13f);
		return true;
	}
}
