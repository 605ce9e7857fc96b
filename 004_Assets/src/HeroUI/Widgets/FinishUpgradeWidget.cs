/*
 * Empty widget type, used as ForgingItemInstantFinishPopup's illustration.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
	public class FinishUpgradeWidget : UIWidget<FinishUpgradeWidget>
	{
	}
}
