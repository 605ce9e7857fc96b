/*
 * Builds the 'down' variants of the game's tooltips and places them at a world position. Each
 * overload asks the shared ITooltipPool for a widget of a fixed type, either from a prefab path or
 * by type alone. The pool returns null when the touched object already owns the visible tooltip,
 * so a second tap closes the tooltip instead of reopening it. When a widget does come back, the
 * overload moves it onto the manager's layer and then fills it, usually by handing it to a display
 * object built around the presenter. PlainTextDownTooltipManagerWrapper reroutes only plain text
 * requests to a simpler widget.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Rewards;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Tooltips
{
    public class DownTooltipManager : ITooltipManager
    {
        /// <summary>
        /// Other managers built on the same pool share it. The pool, not this class, tracks which
        /// tooltip is visible.
        /// </summary>
        protected ITooltipPool tooltipPool;
        protected IUnityResourceInstantiator uiFactory;
		/// <summary>
		/// Unity layer index applied to the root GameObject of each created tooltip, so cameras
		/// whose culling mask includes that layer draw it.
		/// </summary>
		protected int _layer;

        public DownTooltipManager(IUnityResourceInstantiator uiFactory, ITooltipPool tooltipPool)
        {
            this.tooltipPool = tooltipPool;
            this.uiFactory = uiFactory;
			// This is only the default layer. A caller can override it later through ChangeLayer,
			// and UIStateHandlerFactory does so for its down manager.
			ChangeLayer(LayerMask.NameToLayer("NGUI"));
        }

        /// <summary>
        /// Hides any visible tooltip before dropping the references. After this call no overload
        /// may be used, because tooltipPool is null.
        /// </summary>
        public void Destroy()
        {
            HideCurrentTooltip();
            tooltipPool = null;
            uiFactory = null;
        }

		/// <summary>
		/// Affects only tooltips created after the call; widgets already on screen keep their
		/// layer.
		/// </summary>
		public void ChangeLayer(int newLayer)
		{
			_layer = newLayer;
		}

        public ITooltipPool TooltipPool
        {
            get { return tooltipPool; }
        }

		public int Layer
		{
			get { return _layer; }
		}

		/// <summary>
		/// Uses the reward-preview prefab path. The display instance is not stored here.
		/// </summary>
		public virtual void CreateTooltipIfNecessary(ISpecial3StarPresenter presenter, Vector3 worldPosition)
		{
            var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget>(LoadingConstants.BATTLE_BRIEFING_REWARD_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new Special3StarTooltipDisplay(tooltipWidget);
			}
		}

		/// <summary>
		/// Type-only overload, so the pool creates the widget from T without a path. Only the
		/// feature type, not the whole presenter, reaches the display.
		/// </summary>
		public virtual void CreateTooltipIfNecessary(IFeaturePresenter feature, Vector3 worldPosition)
		{
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown>(worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new FeatureRewardTooltipDisplay(feature.FeatureType, tooltipWidget);
			}
		}

		public virtual void CreateTooltipIfNecessary(IItemPresenter item, Vector3 worldPosition, string category)
		{
            var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<ItemTooltipWidgetDown>(worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new ItemRewardTooltipDisplay(item, tooltipWidget, category);
			}
		}

		public virtual void CreateTooltipIfNecessary(IUpgradePresenter upgrade, Vector3 worldPosition, string category)
		{
            var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown>(worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new UpgradeRewardTooltipDisplay(upgrade, tooltipWidget, category);
			}
		}

        /// <summary>
        /// Passes only the presenter's two rarity collections, plus the category, to the preview
        /// display.
        /// </summary>
        public virtual void CreateTooltipIfNecessary(IBattleBriefingItemOrUpgradePreviewPresenter reward, Vector3 worldPosition, string category)
        {
            var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget>(LoadingConstants.BATTLE_BRIEFING_REWARD_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new ItemOrUpgradePreviewTooltipDisplay(tooltipWidget, reward.ItemRarities, reward.TrainingCardRarities, category);
			}
        }

		/// <summary>
		/// Fills title and description directly from the presenter's localization keys instead of
		/// going through a display object.
		/// </summary>
		public virtual void CreateTooltipIfNecessary(IBattleBriefingFactionPresenter faction, Vector3 worldPosition)
		{
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<BattleBriefingFactionTooltip>(LoadingConstants.BATTLE_BRIEFING_FACTION_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
				tooltipWidget.SetTitle(LocalizationManager.GetLocalizedString(faction.TitleKey));
				tooltipWidget.SetDescription(LocalizationManager.GetLocalizedString(faction.DescriptionKey));
			}
		}

		/// <summary>
		/// The army widget fills itself. This is the one overload that passes uiFactory on.
		/// </summary>
		public virtual void CreateTooltipIfNecessary(IBattleBriefingRegimentPresenter regiment, Vector3 worldPosition)
        {
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<ArmyTooltipWidget>(LoadingConstants.BATTLE_BRIEFING_ARMY_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            tooltipWidget.Show(uiFactory, regiment, regiment.BattleTypeIconName);
			}
        }

        /// <summary>
        /// Shares the reward-preview prefab with the Special3Star and item-or-upgrade overloads.
        /// PlainTextDownTooltipManagerWrapper overrides this overload.
        /// </summary>
        public virtual void CreateTooltipIfNecessary(string text, Vector3 worldPosition, string category)
        {
            var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardPreviewTooltipWidget>(LoadingConstants.BATTLE_BRIEFING_REWARD_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new SimpleTextRewardTooltipDisplay(text, tooltipWidget, category);
			}
        }

        public virtual void CreateTooltipIfNecessary(IResourcePresenter resource, Vector3 worldPosition, string category)
        {
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown>(worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new ResourceRewardTooltipDisplay(resource, tooltipWidget, category);
			}
		}

        public virtual void CreateTooltipIfNecessary(IRegimentPresenter regiment, Vector3 worldPosition, string category)
        {
            var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown>(worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            new RegimentRewardTooltipDisplay(regiment, tooltipWidget);
			}
        }

        public virtual void CreateTooltipIfNecessary(RegimentShardTooltipInfo shardInfo, Vector3 worldPosition)
        {
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RegimentShardUsageTooltipWidget>(LoadingConstants.REGIMENT_SHARD_USAGE_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
				new RegimentShardUsageTooltipDisplay(shardInfo, tooltipWidget);
			}
        }

        /// <summary>
        /// Uses a static Show helper instead of constructing a display object.
        /// </summary>
        public virtual void CreateTooltipIfNecessary(IAbilityPresenter ability, Vector3 worldPosition)
        {
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<AbilityTooltipWidget>(LoadingConstants.ABILITY_TOOLTIP_DOWN, worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            AbilityTooltipDisplay.Show(ability, tooltipWidget);
			}
        }

		public virtual void CreateTooltipIfNecessary(IConsumablePresenter consumable, Vector3 worldPosition, string category)
		{
			var tooltipWidget = tooltipPool.CreateTooltipIfNecessary<RewardTooltipWidgetDown>(worldPosition);
			if(tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = _layer;
	            ConsumableTooltipDisplay.Show(consumable, tooltipWidget, category);
			}
		}

		/// <summary>
		/// Creates/Displays the tooltip for when a video ad is not available
		/// </summary>
		/// <param name="videoAdState">Video ad state.</param>
		/// <param name="worldPosition">World position.</param>
		public virtual void CreateTooltipIfNecessary(VideoAdsService.State videoAdState, Vector3 worldPosition)
		{
			// Goes through the TooltipPool and Layer properties, which return the same fields the
			// other overloads use. The text comes from one fixed localization key.
			var tooltipWidget = TooltipPool.CreateTooltipIfNecessary<PlainTextTooltipWidgetDown>(worldPosition);
			
			if (tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = Layer;
				string text = LocalizationManager.GetLocalizedString("VideoAds_NotAvailable_Tooltip");
				SimpleTextTooltipDisplay.Show(text, tooltipWidget);
			}
		}

		/// <summary>
		/// Delegates to the pool, so it hides whatever tooltip is current, even one created by
		/// another manager that shares the pool.
		/// </summary>
		public virtual void HideCurrentTooltip()
        {
            tooltipPool.HideCurrentTooltip();
        }
    }

	/// <summary>
	/// Wraps another ITooltipManager and overrides only the text overload. The TooltipPool and
	/// Layer used here are members of TooltipManagerWrapper.
	/// </summary>
	public class PlainTextDownTooltipManagerWrapper : TooltipManagerWrapper
	{
		public PlainTextDownTooltipManagerWrapper(ITooltipManager wrappedTooltipManager) : base(wrappedTooltipManager){}

		public override void CreateTooltipIfNecessary(string text, Vector3 worldPosition, string category) {
			// Unlike the text overload in DownTooltipManager, this uses the type-only
			// PlainTextTooltipWidgetDown and does not pass the category on.
			var tooltipWidget = TooltipPool.CreateTooltipIfNecessary<PlainTextTooltipWidgetDown>(worldPosition);

			if (tooltipWidget != null)
			{
				tooltipWidget.gameObject.layer = Layer;
				SimpleTextTooltipDisplay.Show(text, tooltipWidget);
			}
		}
	}
}
