/*
 * Creates and fills a tooltip for each kind of presenter by one pattern: ask the shared pool for a
 * widget of a given type at a world position, set the widget's layer to the manager's current
 * layer, then let a display class fill it. A null from the pool skips both steps. Every create
 * overload is virtual, so the battle briefing and battle result managers swap widget types or
 * display classes per overload and inherit the rest. After Destroy, any call that reaches the pool
 * fails on the null reference.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Rewards;
using HeroUI.Widgets;

namespace HeroUI.Tooltips
{
    public class BaseTooltipManager : ITooltipManager
    {
		#region ITooltipManager

		/// <summary>
		/// Shared with subclasses, which use it directly in their overrides.
		/// </summary>
		protected ITooltipPool tooltipPool;
        protected IUnityResourceInstantiator uiFactory;
        /// <summary>
        /// Applied to each new tooltip's GameObject; changing it does not move tooltips that
        /// already exist.
        /// </summary>
        protected int _layer;

        public BaseTooltipManager(IUnityResourceInstantiator uiFactory, ITooltipPool tooltipPool) 
        {
            this.tooltipPool = tooltipPool;
            this.uiFactory = uiFactory;
            // LayerMask.NameToLayer returns -1 when no layer named NGUI exists, and every tooltip
            // would then get that value until ChangeLayer is called.
            ChangeLayer(LayerMask.NameToLayer("NGUI"));
        }

        /// <summary>
        /// Call once. It hides first because HideCurrentTooltip needs the pool that the next lines
        /// drop, and a second call would reach the null pool.
        /// </summary>
        public void Destroy() 
        {
            //needs to be destroyed if something changes which should not be modifiable from the outside
            HideCurrentTooltip();

            tooltipPool = null;
            uiFactory = null;
        }

        public void ChangeLayer(int newLayer)
        {
            _layer = newLayer;
        }

        public ITooltipPool TooltipPool 
        {
            get 
            {
                return tooltipPool;
            }
        }

        public int Layer
        {
            get 
            {
                return _layer;
            }
        }

        /// <summary>
        /// The display object is built only to write into the widget; no reference to it is kept.
        /// </summary>
        public virtual void CreateTooltipIfNecessary (ISpecial3StarPresenter presenter, Vector3 worldPosition)
        {
            var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget> (worldPosition);
            if (tooltip != null) {
                tooltip.gameObject.layer = _layer;
                new Special3StarTooltipDisplay(tooltip);
            }
        }

        public virtual void CreateTooltipIfNecessary (IFeaturePresenter feature, Vector3 worldPosition)
        {
            var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidget> (worldPosition);
            if (tooltip != null) {
                tooltip.gameObject.layer = _layer;
                new FeatureRewardTooltipDisplay(feature.FeatureType, tooltip);
            }
        }

        public virtual void CreateTooltipIfNecessary(IItemPresenter item, Vector3 worldPosition, string category)
        {
            var tooltip = tooltipPool.CreateTooltipIfNecessary<ItemTooltipWidget> (worldPosition);
            if (tooltip != null) {
                tooltip.gameObject.layer = _layer;
                new ItemRewardTooltipDisplay(item, tooltip, category);
            }
        }

        public virtual void CreateTooltipIfNecessary(IUpgradePresenter upgrade, Vector3 worldPosition, string category)
        {
            var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidget> (worldPosition);
            if (tooltip != null) {
                tooltip.gameObject.layer = _layer;
                new UpgradeRewardTooltipDisplay(upgrade, tooltip, category);
            }
        }
			
        /// <summary>
        /// The widget receives only the two rarity sequences and the category, not the presenter
        /// itself.
        /// </summary>
        public virtual void CreateTooltipIfNecessary (IBattleBriefingItemOrUpgradePreviewPresenter reward, Vector3 worldPosition, string category)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new ItemOrUpgradePreviewTooltipDisplay(tooltip, reward.ItemRarities, reward.TrainingCardRarities, category);
            }
        }

        public virtual void CreateTooltipIfNecessary (IBattleBriefingFactionPresenter faction, Vector3 worldPosition)
        {
            // This overload and the regiment, shard and video-ad ones pass a prefab constant to
            // the pool; the others pass only the widget type.
            var tooltip = tooltipPool.CreateTooltipIfNecessary<BattleBriefingFactionTooltip> (LoadingConstants.BATTLE_BRIEFING_FACTION_TOOLTIP_DOWN, worldPosition);

            if (tooltip != null)
            {
                tooltip.gameObject.layer = _layer;
                // The title and description are localized here instead of in a display class.
                tooltip.SetTitle(LocalizationManager.GetLocalizedString(faction.TitleKey));
                tooltip.SetDescription(LocalizationManager.GetLocalizedString(faction.DescriptionKey));
            }
        }

        public virtual void CreateTooltipIfNecessary(IBattleBriefingRegimentPresenter regiment, Vector3 worldPosition)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<ArmyTooltipWidget>(LoadingConstants.BATTLE_BRIEFING_ARMY_TOOLTIP_DOWN, worldPosition);

            if (tooltip != null)
            {
				tooltip.gameObject.layer = _layer;
				// This is the only use of uiFactory in this class; it is handed on to the widget.
				tooltip.Show(uiFactory, regiment, regiment.BattleTypeIconName);
            }
        }

        public virtual void CreateTooltipIfNecessary(string text, Vector3 worldPosition, string category)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget>(worldPosition);
			if(tooltip != null)
			{
				tooltip.gameObject.layer = _layer;
				new SimpleTextRewardTooltipDisplay (text, tooltip, category);
			}
        }

        /// <summary>
        /// Goes through ResourceRewardTooltipDisplay, so each resource tooltip from this overload
        /// advances or resets the shared gold tap counter.
        /// </summary>
        public virtual void CreateTooltipIfNecessary (IResourcePresenter resource, Vector3 worldPosition, string category)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new ResourceRewardTooltipDisplay(resource, tooltip, category);
			}
        }

        public virtual void CreateTooltipIfNecessary (IRegimentPresenter regiment, Vector3 worldPosition, string category) 
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				new RegimentRewardTooltipDisplay(regiment, tooltip);
			}
        }

        public virtual void CreateTooltipIfNecessary(RegimentShardTooltipInfo shardInfo, Vector3 worldPosition)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RegimentShardUsageTooltipWidget>(LoadingConstants.REGIMENT_SHARD_USAGE_TOOLTIP, worldPosition);
			if(tooltip != null)
			{
				tooltip.gameObject.layer = _layer;
				new RegimentShardUsageTooltipDisplay (shardInfo, tooltip);
			}
        }

        /// <summary>
        /// Ability and consumable tooltips are filled by static Show calls instead of display
        /// objects.
        /// </summary>
        public virtual void CreateTooltipIfNecessary (IAbilityPresenter ability, Vector3 worldPostion)
        {
            var tooltip = tooltipPool.CreateTooltipIfNecessary<AbilityTooltipWidget> (worldPostion);
            if (tooltip != null) {
                tooltip.gameObject.layer = _layer;
                AbilityTooltipDisplay.Show (ability, tooltip);
            }
        }

        public virtual void CreateTooltipIfNecessary(IConsumablePresenter consumable, Vector3 worldPosition, string category)
        {
			var tooltip = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidget> (worldPosition);
			if (tooltip != null) {
				tooltip.gameObject.layer = _layer;
				ConsumableTooltipDisplay.Show (consumable, tooltip, category);
			}
        }

        public virtual void CreateTooltipIfNecessary(VideoAdsService.State videoAdState, Vector3 worldPosition)
        {
            // Reads the pool and layer through the public properties, which return the same fields
            // the other overloads use.
            var tooltip = TooltipPool.CreateTooltipIfNecessary<PlainTextTooltipWidgetDown>(LoadingConstants.PLAIN_TEXT_TOOLTIP, worldPosition);
            if (tooltip != null)
            {
                tooltip.gameObject.layer = Layer;
                string text = LocalizationManager.GetLocalizedString("VideoAds_NotAvailable_Tooltip");
                SimpleTextTooltipDisplay.Show(text, tooltip);
            }
        }

        /// <summary>
        /// Hiding is left to the pool; the manager keeps no reference to the tooltips it filled.
        /// </summary>
        public virtual void HideCurrentTooltip() 
        {
            tooltipPool.HideCurrentTooltip();
        }
		#endregion
    }
}
