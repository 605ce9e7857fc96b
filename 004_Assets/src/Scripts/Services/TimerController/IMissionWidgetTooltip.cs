using UnityEngine;
using Hero.UI;

public interface IMissionWidgetTooltip
{
	void MoveTooltip(Vector2 pos);
}
