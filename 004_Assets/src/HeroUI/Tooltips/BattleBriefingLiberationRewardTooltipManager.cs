/*
 * Battle briefing variant for liberation rewards. Item and upgrade tooltips both use
 * BattleBriefingLiberationTooltip, filled by LiberationRewardTooltipDisplay. All other overloads
 * come from BattleBriefingTooltipManager.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Tooltips
{
	public class BattleBriefingLiberationRewardTooltipManager : BattleBriefingTooltipManager
	{
		public BattleBriefingLiberationRewardTooltipManager (IUnityResourceInstantiator uiFactory, ITooltipPool tooltipPool) : base(uiFactory, tooltipPool)
		{
		}

        public override void CreateTooltipIfNecessary(IItemPresenter item, Vector3 worldPosition, string category)
        {
            var tooltip = tooltipPool.CreateTooltipIfNecessary<BattleBriefingLiberationTooltip> (worldPosition);
            if (tooltip != null) {
                tooltip.gameObject.layer = _layer;
                new LiberationRewardTooltipDisplay(item, tooltip);
            }
        }

		/// <summary>
		/// Differs from the item overload only in the presenter type, which selects the matching
		/// LiberationRewardTooltipDisplay constructor.
		/// </summary>
		public override void CreateTooltipIfNecessary(IUpgradePresenter upgrade, Vector3 worldPosition, string category)
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<BattleBriefingLiberationTooltip> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new LiberationRewardTooltipDisplay(upgrade, tooltip);
			}
		}
	}
}
