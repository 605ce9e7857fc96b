/*
 * Portrait for the reward screen. On a click it raises the base click event, then asks the tooltip
 * manager for a tooltip at the portrait's position and category. Init must supply the manager
 * before any click arrives.
 */
using BattleExtension;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI;
using HeroUI.Widgets;
using HeroUI.Tooltips;
using BattleView.StackSize;
namespace BattleView
{
	public class RegimentRewardPortraitWidget : ARegimentPortraitWidgetWrapper
	{
		private ITooltipManager tooltipManager;

		public void Init(ITooltipManager tooltipManager)
		{
			this.tooltipManager = tooltipManager;
		}

		public override void HandleOnClicked(HeroUI.Widgets.RegimentPortraitWidget widget)
		{
			base.HandleOnClicked(widget);
			tooltipManager.CreateTooltipIfNecessary(Regiment, portrait.transform.position, Category);
		}
	}
}
