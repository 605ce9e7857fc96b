/*
 * Battle briefing variant of the base manager that overrides five create overloads and inherits
 * the rest. Feature and regiment tooltips use RewardTooltipWidgetDown instead of
 * RewardTooltipWidget. Resource tooltips use a preview widget. The bonus and liberation managers
 * derive from this class and override further.
 */
using UnityEngine;
using HeroUI.Rewards;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Tooltips
{
	public class BattleBriefingTooltipManager : BaseTooltipManager
	{
		public BattleBriefingTooltipManager(IUnityResourceInstantiator uiFactory, ITooltipPool tooltipPool) : base(uiFactory, tooltipPool)
		{

		}
		
		public override void CreateTooltipIfNecessary(IFeaturePresenter feature, Vector3 worldPosition)
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new FeatureRewardTooltipDisplay(feature.FeatureType, tooltip);
			}
		}

		/// <summary>
		/// Uses the same widget and display as the base overload.
		/// </summary>
		public override void CreateTooltipIfNecessary(IItemPresenter item, Vector3 worldPosition, string category)
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<ItemTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new ItemRewardTooltipDisplay(item, tooltip, category);
			}
		}
		
		public override void CreateTooltipIfNecessary(IUpgradePresenter upgrade, Vector3 worldPosition, string category)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new UpgradeRewardTooltipDisplay(upgrade, tooltip, category);
			}
		}

		/// <summary>
		/// Uses the same display as the base overload; only the widget type differs.
		/// </summary>
		public override void CreateTooltipIfNecessary (IRegimentPresenter regiment, Vector3 worldPosition, string category)
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new RegimentRewardTooltipDisplay(regiment, tooltip);
			}
		}

		/// <summary>
		/// Uses ResourceRewardPreviewTooltipDisplay, so unlike the base overload it leaves the
		/// static gold tap counter of ResourceRewardTooltipDisplay untouched.
		/// </summary>
		public override void CreateTooltipIfNecessary (IResourcePresenter resource, Vector3 worldPosition, string category)
		{
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new ResourceRewardPreviewTooltipDisplay(resource, tooltip, category);
			}
        }
    }
}
