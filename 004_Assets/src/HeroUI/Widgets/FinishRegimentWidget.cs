/*
 * Marker widget type with no members of its own beyond UIWidget.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
	public class FinishRegimentWidget : UIWidget<FinishRegimentWidget>
	{
	}
}
