/*
 * Battle briefing variant whose only change is for resources: they get a
 * RewardPreviewTooltipWidget filled by BattleBriefingBonusRewardTooltipDisplay instead of the
 * parent's ResourceRewardPreviewTooltipDisplay. Every other overload is inherited.
 */
using UnityEngine;
using HeroUI.Rewards;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Tooltips
{
    public class BattleBriefingBonusRewardsTooltipManager : BattleBriefingTooltipManager
    {
		public BattleBriefingBonusRewardsTooltipManager(IUnityResourceInstantiator uiFactory, ITooltipPool tooltipPool) : base(uiFactory, tooltipPool)
        {
        }

		public override void CreateTooltipIfNecessary (IResourcePresenter resource, Vector3 worldPosition, string category)
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new BattleBriefingBonusRewardTooltipDisplay (resource, tooltip, category);
			}
		}
	}

}
