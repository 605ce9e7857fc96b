/*
 * Marker widget type with no members of its own beyond UIWidget.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
	public class FinishAllRegimentsWidget : UIWidget<FinishAllRegimentsWidget>
	{
	}
}
