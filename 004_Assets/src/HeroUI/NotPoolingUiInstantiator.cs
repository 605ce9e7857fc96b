/*
 * Creates UI widgets by loading a prefab through a resources manager and copying it into the UI
 * root, without reusing earlier instances. A static table maps each widget type to its resource
 * path. GetInstance<T> finds the path for exactly T and hands it to CreateInstanceFromPath<T>,
 * which loads the prefab, names the copy and subscribes to its dispose request. The other
 * overloads build on these two: they reparent the new object and reset its scale, then apply a
 * position, a name or an anchor in that order. When a widget later raises its dispose request,
 * OnDisposeRequested destroys its game object while the application is playing.
 */
using System;
using System.Collections.Generic;
using HeroUI.Rewards;
using HeroUI.Screens.BrigandIsland.Widgets;
using HeroUI.Screens.DrillSergeant;
using HeroUI.Shop.Widgets;
using HeroUI.Screens.Barracks;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI
{
	/// <summary>
	/// Each call yields a newly created GameObject, so two requests for the same type never return
	/// the same widget.
	/// </summary>
	public class NotPoolingUiInstantiator : IUnityResourceInstantiator
	{
		/// <summary>
		/// Source of every prefab load; it is set once in the constructor and never replaced.
		/// </summary>
		readonly IResourcesManager resourcesManager;

		/// <summary>
		/// Count of widgets made by this instantiator, used only as a name suffix and shared across
		/// all types: the first widget from prefab "RegimentPortrait" becomes "RegimentPortrait_1",
		/// and the next widget of any type gets 2.
		/// </summary>
		private int counter;

		/// <summary>
		/// Passing null, or nothing, falls back to the shared ResourcesManager.Instance, so callers
		/// only pass a manager to inject a different IResourcesManager.
		/// </summary>
		public NotPoolingUiInstantiator (IResourcesManager resourcesManager = null)
		{
			if (resourcesManager == null)
			{
				this.resourcesManager = ResourcesManager.Instance;
			}
			else
			{
				this.resourcesManager = resourcesManager;
			}
		}

		/// <summary>
		/// Static and shared by every instantiator. Keys are matched by exact type, so a subclass
		/// of a listed widget has no entry unless it is listed itself. Some paths come from
		/// LoadingConstants. The collection initializer calls Add for each pair, so listing a type
		/// twice would throw when the class is first used.
		/// </summary>
		static Dictionary<Type, string> _typePathMap = new Dictionary<Type, string>
		{
			{ typeof(RegimentPortraitWidget), "UI/Widgets/RegimentPortrait"  },
			{ typeof(TrainingCardPortraitWidget), "UI/Widgets/TrainingCardPortrait"  },
			{ typeof(AbilityWidget), "UI/Widgets/AbilityWidget" },
			
			{ typeof(ItemSlotWidget), "UI/Widgets/ItemWidget" },
			{ typeof(ItemEquipWidget), "UI/Widgets/ItemEquipWidget" },
			{ typeof(ItemStatWidget), "UI/Widgets/ItemStatWidget" },

			{ typeof(RegimentStatWidget),  "UI/Widgets/StatWidget" },
			{ typeof(RegimentSingleStatWidget), "UI/Widgets/SingleStatWidget" },
			{ typeof(RegimentStatDescriptionWidget), "UI/Widgets/NumericStatDescriptionWidget" },
			{ typeof(RegimentStatDescriptionNoIconWidget), "UI/Widgets/NumericStatDescriptionNoIconWidget" },
			{ typeof(DecimateTargetsDescriptionWidget), "UI/Widgets/DecimateStatDescriptionWidget" },

			{ typeof(PopupWidget), "UI/Popups/PopupWidget" },
			{ typeof(BadConnectionPopupWidget), "UI/Popups/BadConnectionPopupWidget" },

			{ typeof(RegimentWithItemsWidget), "UI/Widgets/RegimentWithItemsWidget" },

			{ typeof(RegimentStatsScreenView), "UI/Widgets/UnitStatsWidget" },
			{ typeof(ShopItemWidget), "UI/Widgets/ShopWidget" },
			{ typeof(RegimentStatsHeaderWidget), "UI/Widgets/UnitStatsHeaderWidget" },
			{ typeof(RegimentStatsListWidget), "UI/Widgets/UnitStatsListWidget" },

			{ typeof(TrainingCardPopupWidget), "UI/Popups/TrainingCard_Popup_Widget" },

			{ typeof(TrainingCardSetWidget), "UI/Widgets/TrainingCard_Set_Widget" },
			{ typeof(TrainingCardSetItemWidget), "UI/Widgets/TrainingCard_SetItem_Widget" },

			{ typeof(CostWidget), "UI/Widgets/CostWidget" },

			{ typeof(SellObjectPopupContentWidget), "UI/Popups/SellObjectPopupContentWidget" },
			{ typeof(UnitInfoPopupWidget), "UI/Popups/UnitInfoPopupWidget" },

			{ typeof(RewardTooltipWidget), "UI/Battle/RewardTooltipWidget" },
			{ typeof(RewardTooltipWidgetDown), "UI/Battle/RewardTooltipWidget_Down" },
			{ typeof(RegimentTooltipWidget), "UI/Battle/RegimentTooltipWidget" },

			{ typeof(NormalBattleBriefingWidget), "UI/WorldMap/BattleBriefing_Normal_Widget" },
			{ typeof(MultipleBattlesBriefingWidget), "UI/WorldMap/BattleBriefing_Multiple_Widget" },
			{ typeof(PVPBattleBriefingWidget),  "UI/WorldMap/BattleBriefing_PVP_Widget"},
			{ typeof(MultipleBattlesProgressWidget), "UI/WorldMap/MultipleBattlesProgress_Widget" },

			{ typeof(RewardPreviewWidget), "UI/WorldMap/RewardPreviewWidget" },

			{ typeof(ItemOrTrainingCardRewardPreviewWidget), "UI/Widgets/ItemOrTrainingCard_RewardPreview_Widget" },
			{ typeof(LootRewardPreviewWidget), "UI/Widgets/Loot_RewardPreview_Widget" },
			{ typeof(RewardResourceWidget), "UI/Widgets/RewardResourceWidget" },
			{ typeof(ResourceRewardPreviewWidget), "UI/Widgets/Resource_RewardPreview_Widget" },
			{ typeof(RewardWidget), "UI/Widgets/RewardWidget" },
			{ typeof(BattleRewardWidget), "UI/Widgets/BattleRewardWidget" },

			{ typeof(BossBattleBriefingWidget), "UI/WorldMap/BattleBriefing_Boss_Widget" },
			{ typeof(RewardPreviewTooltipWidget), "UI/WorldMap/BattleBriefing_Reward_Tooltip" },
			{ typeof(ProjectWidget), "UI/WorldMap/ProjectsListItem" },

			{ typeof(NameInputWidget), "UI/Popups/PlayernameInput_Popup" },
			{ typeof(NameConfirmedWidget), "UI/Popups/PlayernameConfim_Popup" },
			{ typeof(TrainingAbilityScreenView), "UI/DrillSergeant/UnitTrainingAbilityWidget" },
			{ typeof(TrainingBonusScreenView), "UI/DrillSergeant/UnitTrainingBonusWidget" },
			{ typeof(TrainingStatsScreenView), "UI/DrillSergeant/UnitTrainingStatsWidget" },
			{ typeof(ConsumableWidget), "UI/Widgets/ConsumableWidget" },
			
			{ typeof(ItemsTableCell), "UI/Widgets/ItemsCell" },
			{ typeof(UpgradesTableCell), "UI/Widgets/UpgradesCell" },
			{ typeof(ConsumablesTableCell), "UI/Widgets/ConsumablesCell" },
			{ typeof(ShardsTableCell), "UI/Widgets/ShardsCell" },
			{ typeof(TableSeparatorCell), "UI/Widgets/SeparatorCell" },
			
			{ typeof(ReplaceResourcePopupWidget), "UI/Popups/ReplaceResourcePopupWidget" },
			{ typeof(PaymentSuccessfulPopupWidget), "UI/Popups/PaymentSuccessfulPopupWidget" },
			{ typeof(ReplaceTargetPopupWidget), "UI/Popups/ReplaceTargetPopupWidget" },
			
			{ typeof(RetryConnectionPopupWidget), "UI/Popups/RetryConnectionPopupWidget" },
			{ typeof(NotEnoughDiamondsPopupWidget), "UI/Popups/NotEnoughDiamondsPopupWidget" },
			{ typeof(NotEnoughRegimentsPopupWidget), "UI/Popups/NotEnoughRegimentsPopupWidget" },
			
			{ typeof(ProvinceExplorationHandler), "UI/WorldMap/ProvinceExploration" },
			{ typeof(StartProvinceExplorationPopupWidget), "UI/Popups/Exploration_PopupWidget" },
			{ typeof(InstaFinishPopupWidget), "UI/Popups/InstaFinish_PopupWidget" },
			{typeof(SellPopupWidget), "UI/Popups/Sell_PopupWidget" },
			
			{ typeof(Special3StarPreviewWidget), "UI/Widgets/Special3Star_RewardPreview_Widget" },
			{ typeof(SpecificItemRewardPreviewWidget), "UI/Widgets/SpecificItem_RewardPreview_Widget" },
			{ typeof(SpecificUpgradeRewardPreviewWidget), "UI/Widgets/SpecificUpgrade_RewardPreview_Widget" },

			{ typeof(ItemTooltipWidget), "UI/Widgets/ItemTooltipWidget" },
			{ typeof(ItemTooltipWidgetDown), "UI/Widgets/ItemTooltipWidgetDown" },
			{ typeof(BattleBriefingLiberationTooltip), "UI/WorldMap/BattleBriefing_Liberation_Tooltip" },
			
			{ typeof(RegimentUnlockScreenWidget), "UI/RewardScreen/Regiment_Unlock_Screen" },

			{ typeof(DecimateTargetDescriptionWidget), "UI/Widgets/DecimateSingleStatDescriptionWidget" },
			
			{ typeof(ArrowWidget), "UI/Widgets/ArrowWidget" },

			{ typeof(MerchantItemWidget), "UI/DwarfMerchant/Widgets/MerchantStoreItemWidget" },
			
			{typeof(FinishUpgradeWidget),"UI/Popups/FinishUpgradeWidget"},
			{typeof(FinishTrainingWidget), "UI/Popups/FinishTrainingWidget"},
			{typeof(FinishRegimentWidget),"UI/Popups/FinishRegimentWidget"},
			{typeof(FinishAllRegimentsWidget),"UI/Popups/FinishAllRegimentsWidget"},
			{typeof(FinishExploreWidget),"UI/Popups/FinishExploreWidget"},
			{typeof(PaymentFailedPopupWidget), "UI/Popups/PaymentFailedPopupWidget"},
			{typeof(BuyMerchantConfirmationWidget), "UI/DwarfMerchant/MerchantBuyConfirmPopupWidget"},
			
			{typeof(POIBoss1Widget),"UI/POIs/Widgets/POIBoss1Widget"},
			{typeof(POIBoss2Widget),"UI/POIs/Widgets/POIBoss2Widget"},
			{typeof(POIBoss3Widget),"UI/POIs/Widgets/POIBoss3Widget"},
			{typeof(POIHarborWidget),"UI/POIs/Widgets/POIHarborWidget"},
			{typeof(POIDewportWidget),"UI/POIs/Widgets/POIDewportWidget"},
			{typeof(POISkyArchWidget),"UI/POIs/Widgets/POISkyArchWidget"},
			{typeof(POIBrigandIslandWidget),"UI/POIs/Widgets/POIBrigandIslandWidget"},
			{typeof(POIDwarfMerchant),"UI/POIs/Widgets/POIDwarfMerchantWidget"},
			
			{typeof(POIFrostbloodWidget),"UI/POIs/Widgets/POIFrostbloodWidget"},
			{typeof(POINordvigWidget),"UI/POIs/Widgets/POINordvigWidget"},

			{ typeof(BrigandIslandCell), LoadingConstants.BRIGAND_ISLAND_OPEN_CELL },
			{typeof(BrigandIslandPreviewCell), LoadingConstants.BRIGAND_ISLAND_OPEN_PREVIEW_CELL},
			{ typeof(RegimentPreviewPortraitWidget), LoadingConstants.BRIGAND_ISLAND_OPEN_PREVIEW_REGIMENT },
			{ typeof(BrigandIslandMedalScreen), LoadingConstants.BRIGAND_ISLAND_MEDAL_SCREEN },
			{ typeof(BrigandIslandMedalWidget), LoadingConstants.BRIGAND_ISLAND_MEDAL_WIDGET },
			
			{typeof(PickRegimentPopup), LoadingConstants.PICK_REGIMENT_POPUP },
			{typeof(UnavailableRegimentPopup), LoadingConstants.UNAVAILABLE_REGIMENT_POPUP },
			
			{typeof(NamePlateIndicatorWidget), "UI/WorldMap/NamePlateIndicatorWidget" },
			
			{typeof(PlayerRankingTableCell), LoadingConstants.LEADERBOARD_PLAYER_CELL},
			{typeof(TrainingCardSetRewardsPopupWidget),"UI/RewardScreen/TrainingCard_Set_Rewards_Screen"},
			
			{typeof(SwitchToNewUserPopupWidget), "UI/Popups/SwitchToNewUserPopupWidget"},
			{typeof(SwitchToExistingUserPopupWidget), "UI/Popups/SwitchToExistingUserPopupWidget" },

            { typeof(AbilityTooltipWidget), LoadingConstants.ABILITY_TOOLTIP},
            { typeof(PlainTextTooltipWidgetDown), LoadingConstants.PLAIN_TEXT_TOOLTIP_DOWN},
            
            { typeof(ExpeditionButton), LoadingConstants.BUTTON_EXPEDITION_TAB },
            { typeof(ExpeditionSlotWidget), LoadingConstants.SLOT_EXPEDITION_WIDGET},
            { typeof(BuySlotPopup), LoadingConstants.EXPEDITION_BUY_SLOT_POPUP },
		};

		/// <summary>
		/// Looks up the path for exactly T and delegates to CreateInstanceFromPath. For an unlisted
		/// type it logs an error and the caller receives null rather than an exception.
		/// </summary>
		public T GetInstance<T>() where T : HeroUIWidget
		{
			var type = typeof(T);

			if (_typePathMap.TryGetValue(type, out var path))
			{
				return CreateInstanceFromPath<T>(path);
			}

			DebugLog.Error("Not Pooling UI Instantiator doesn't contain a path for loading something of type {0}", type);
			return null;
		}

		/// <summary>
		/// Loads the prefab, takes its T component, copies that into the UI root and returns the
		/// copy's T. A missing prefab, or a prefab without a T component, is logged and returns
		/// null; only a successful copy gets a name and the dispose subscription.
		/// </summary>
		public T CreateInstanceFromPath<T>(string path) where T : HeroUIWidget
		{
			GameObject prefab = resourcesManager.Load<GameObject>(path);

			if (prefab != null)
			{
				var uiPrefab = prefab.GetComponent<T>();
                
				if (uiPrefab != null)
				{
					T instantiatedItem = UiUtils.DuplicateIntoUIRoot<T>(uiPrefab);
					// The pre-increment makes numbering start at 1. The counter belongs to each
					// instantiator, so two instantiators can produce the same name.
					instantiatedItem.gameObject.name = prefab.name + "_" + (++counter);

					// This subscription is what lets the widget's dispose request reach
					// OnDisposeRequested, which destroys its game object.
					instantiatedItem.OnDisposeRequest += OnDisposeRequested;
					return instantiatedItem;
				}
				DebugLog.Error("The gameobject at path \"{0}\" doesn't have the component {1}", path, typeof(T));
				return null;
			}
			DebugLog.Error("Cannot load UI element '{0}'", path);
			return null;
		}

		/// <summary>
		/// Setting Transform.parent keeps the world scale, which rewrites localScale relative to
		/// the new parent. Resetting localScale to one afterwards makes the object take on its
		/// parent's scale.
		/// </summary>
		public T CreateInstanceFromPath<T>(string path, Transform parent) where T : HeroUIWidget
		{
			var newObject = CreateInstanceFromPath<T>(path);
			newObject.transform.parent = parent;
			newObject.transform.localScale = Vector3.one;
			
			// Tells NGUI that the object's parent changed, so its widgets refresh the parent and
			// panel they had cached.
			NGUITools.MarkParentAsChanged(newObject.gameObject);
			return newObject;
		}

		/// <summary>
		/// localPosition is applied after reparenting, so it is measured in the new parent's space.
		/// </summary>
		public T CreateInstanceFromPath<T>(string path, Transform parent, Vector3 localPosition) where T : HeroUIWidget
		{
			var newObject = CreateInstanceFromPath<T>(path, parent);
			newObject.transform.localPosition = localPosition;
			return newObject;
		}

		/// <summary>
		/// Does the same reparenting, scale reset and NGUI notification as the path-based overload,
		/// but gets its path from the type table.
		/// </summary>
		public T GetInstance<T>(Transform parent) where T : HeroUIWidget
		{
			var newObject = GetInstance<T>();
			newObject.transform.parent = parent;
			newObject.transform.localScale = Vector3.one;
			
			NGUITools.MarkParentAsChanged(newObject.gameObject);
			return newObject;
		}

		public T GetInstance<T>(Transform parent, Vector3 localPosition) where T : HeroUIWidget
		{
			T newObject = GetInstance<T>(parent);
			newObject.transform.localPosition = localPosition;
			return newObject;
		}

		/// <summary>
		/// The given name replaces the prefab name plus counter that CreateInstanceFromPath set.
		/// </summary>
		public T GetInstance<T>(Transform parent, string name) where T : HeroUIWidget
		{
			T newObject = GetInstance<T>(parent);
			newObject.gameObject.name = name;
			return newObject;
		}

		public T GetInstance<T>(Transform parent, Vector3 localPosition, string name) where T : HeroUIWidget
		{
			T newObject = GetInstance<T>(parent, localPosition);
			newObject.gameObject.name = name;
			return newObject;
		}

		/// <summary>
		/// Anchoring is optional and silent. When the root has no NGUI UIWidget component, the
		/// object is placed but not anchored. SetAnchor targets the transform's parent, which is
		/// the parent passed in, because the nested call already did the reparenting.
		/// </summary>
		public T GetInstance<T>(Transform parent, Vector3 localPosition, bool anchorToParent) where T : HeroUIWidget
		{
			T newObject = GetInstance<T>(parent, localPosition);

			if (anchorToParent)
			{
				UIWidget widget = newObject.GetComponent<UIWidget>();
				if (widget != null)
				{
					widget.SetAnchor(newObject.transform.parent);
				}
			}

			return newObject;
		}

		private void OnDisposeRequested(MonoBehaviour objectToDispose)
		{
			// This smells like a hack. Apparently, Unity decouples the destruction of classes from their
			// gameObject. Since the component handles the destruction of their own gameObject, a destroyed component may
			// not have a destroyed game object, which leads to crashes when a disposed UIComponent call
			// UnityEngine.Destroy on it's reference to gameObject. That's also why we must check if we are stopping the application

			if (objectToDispose != null && 
				objectToDispose.gameObject != null && 
				Application.isPlaying)
			{
				// The conditions are tested left to right, so gameObject is read only after the
				// component has passed Unity's null test.
				UiUtils.Destroy(objectToDispose.gameObject);
			}
		}
	}
}
