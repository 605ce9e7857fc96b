/*
 * Empty widget type, used as ExploreProvinceInstaFinishPopup's illustration.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
	public class FinishExploreWidget : UIWidget<FinishExploreWidget>
	{
	}
}
