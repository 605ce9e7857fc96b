/*
 * Tooltip contract with one operation: moving it to a Vector2 position.
 */
using UnityEngine;

public interface IMissionWidgetTooltip
{
	void MoveTooltip(Vector2 pos);
}
