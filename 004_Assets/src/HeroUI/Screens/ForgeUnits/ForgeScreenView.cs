/*
 * Drives the forge screen: one scroll table lists regiments with their equipped items, then two
 * separator rows, then inventory items in rows of four, and a side panel shows the selected item's
 * level, stats, forging time and cost. The class is the table's cell source: GetNumCells,
 * GetHeightForCellAtIndex and GetCellAtIndex build rows from the _regiments and _items arrays, and
 * every Reload rebuilds them. Clicks on cells come back here, update the side panel and the
 * highlight, and go out to the controller through the OnSelect, OnSell and OnUpgrade callbacks.
 * Init must run before Show, because Show listens on the hard-currency presenter that Init
 * fetches. A change in that currency updates the upgrade button.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.ForgeUnits
{
	/// <summary>
	/// Acts as the data source for ScrollTableView, as the click observer for item slots and
	/// regiment portraits, and as the listener for hard-currency changes.
	/// </summary>
	public class ForgeScreenView : AUITableViewCellSource, IWidgetClickObserver<ItemSlotWidget>,
		IWidgetClickObserver<RegimentPortraitWidget>, IUserResourceChangeObserver
	{
		public ScreenViewAggregate ScreenViewHook;
		public UIScrollTableView ScrollTableView;

		public GameObject ItemSelectedState;
		public GameObject NoItemSelectedState;
		public GameObject ItemDetails;
		public GameObject NoItemDetails;
		public GameObject NoItemStats;

		public GameObject ItemUpgradeIndicator;
		public UILabel NoItemLabel;

		public UILabel SelectItemLabel;

		public GameObject EquippedItemReachedMaxLevelLabel;

		/// <summary>
		/// Portrait widgets owned by this view; FlushRegimentsAbleToEquip disposes them, and Init
		/// replaces the list.
		/// </summary>
		private List<RegimentPortraitWidget> _regimentsAbleToEquipment = new List<RegimentPortraitWidget>();

		public ButtonWithCostWidget Sell;
		public ButtonWithCostWidget Upgrade;

		public Transform ItemIcon;
		public UILabel ItemName;
		public UILabel ItemDescription;
		public UILabel ItemRarity;

		public UILabel CurrentLevel;
		public UILabel FutureLevel;
		public UILabel ForgeTimeLabel;
		public UILabel ItemGroup;

		public UILabel NoStatsDescription;

		public ItemStatWidget[] CurrentStats;
		public ItemStatWidget[] StatsAfter;

		public UITweener BuildUpTween;
		public UITweener BuildDownTween;
		public GameObject UpgradeConfirmationGroup;
		public GameObject MaxLevelReached;
		public UILabel MaxLevelReachedLabel;

		
		/// <summary>
		/// Set in Init and used by Show and UnregisterObservers.
		/// </summary>
		private IUserResourcePresenter _resourcePresenter;
		/// <summary>
		/// Backing arrays for the table rows; UpdateItem replaces their entries in place by Id.
		/// </summary>
		private IItemPresenter[] _items;
		private IRegimentPresenter[] _regiments;
		/// <summary>
		/// Current highlight; GetItemCellAtIndex and GetRegimentCellAtIndex reapply it whenever
		/// cells are rebuilt or reused.
		/// </summary>
		private IItemPresenter _currentSelectedItem;
		private IRegimentPresenter _currentSelectedRegiment;
		
		private RegimentWithItemsWidget _regimentWithItemsCellPrefab;
		private ItemsTableCell _itemsCellPrefab;
		/// <summary>
		/// Slot widget spawned under ItemIcon that shows the selected item; ResourceChanged reads
		/// its Item to refresh the upgrade button.
		/// </summary>
		private ItemSlotWidget _item;

		private List<IUIWidget> _statWidgets = new List<IUIWidget>();

		private IUnityResourceInstantiator _instantiator;
		private IViewPresenter _presenter;
		private List<RegimentWithItemsWidget> _regimentWidgets;
		private Dictionary<string, RegimentWithItemsWidget> _regimentToWidgetsMap = new Dictionary<string, RegimentWithItemsWidget>();


		/// <summary>
		/// Callbacks set by the controller; each is invoked only when it is not null.
		/// </summary>
		private Action<IRegimentPresenter, IItemPresenter> _onRegimentItemSelect;
		private Action<IItemPresenter> _onInventoryItemSelect;
		private Action _onSell;
		private Action _onUpgrade;
		private Action<IRegimentPresenter> _onSelectEquippableRegiment;

		/** Observers **/
		public Action<IRegimentPresenter, IItemPresenter> OnSelectRegimentItem
		{
			get { return _onRegimentItemSelect; }
			set { _onRegimentItemSelect = value; }
		}

		public Action<IItemPresenter> OnSelectInventoryItem
		{
			get { return _onInventoryItemSelect; }
			set { _onInventoryItemSelect = value; }
		}

		public Action OnSell
		{
			get { return _onSell; }
			set { _onSell = value; }
		}

		public Action OnUpgrade
		{
			get { return _onUpgrade; }
			set { _onUpgrade = value; }
		}

		public Action<IRegimentPresenter> OnSelectEquippableRegiment
		{
			get { return _onSelectEquippableRegiment; }
			set { _onSelectEquippableRegiment = value; }
		}

		
		/** Public API **/
		public void Init(IViewPresenter presenter, IUnityResourceInstantiator instantiator)
		{
			// Creates the big item icon widget, loads the row prefabs used for height lookups and
			// sets up both cost buttons with the network status.
			_instantiator = instantiator;
			_presenter = presenter;

			_regimentWidgets = new List<RegimentWithItemsWidget>();
			_regimentsAbleToEquipment = new List<RegimentPortraitWidget>();

			if (ItemIcon != null)
			{
				// The slot widget is created as a child of ItemIcon, and the sprite on ItemIcon
				// itself is then disabled, so the spawned widget draws the icon.
				_item = instantiator.GetInstance<ItemSlotWidget>(ItemIcon, Vector3.zero);

				var sprite = ItemIcon.GetComponent<UISprite>();
				if (sprite != null)
				{
					sprite.enabled = false;
				}
			}

			// Only the hard-currency resource is watched; ResourceChanged reacts to it.
			_resourcePresenter = presenter.GetPlayerResource("hardCurrency");

			InitCellPrefabs();

			SelectItemLabel.text = LocalizationManager.GetLocalizedString("Forge_Select_Item");

			Sell.Init(_presenter.NetworkStatus);
			Upgrade.Init(_presenter.NetworkStatus);
		}

		void InitCellPrefabs()
		{
			// These prefabs are never placed in the table; GetHeightForCellAtIndex only reads
			// their Widget heights.
			_regimentWithItemsCellPrefab =
			ResourcesManager.Instance.Load<RegimentWithItemsWidget>(LoadingConstants.REGIMENT_WITH_ITEMS_WIDGET);
			_itemsCellPrefab = ResourcesManager.Instance.Load<ItemsTableCell>(LoadingConstants.ITEMSCELL);
		}

		/// <summary>
		/// Returns the side panel to its empty state and hides the sell button.
		/// </summary>
		public void DeselectItem()
		{
			if (NoItemSelectedState != null)
			{
				NoItemSelectedState.SetActive (true);
			}

			if (ItemSelectedState != null)
			{
				ItemSelectedState.SetActive (false);
			}

			if (Sell != null)
			{
				Sell.Hide();
			}

		}
		
		public void Show()
		{
			// Starts listening for currency changes; UnregisterObservers undoes this, and Hide
			// does not.
			_resourcePresenter.ListenChange (this);

			ScreenViewHook.Show();

			if (NoItemSelectedState != null)
			{
				NoItemSelectedState.SetActive (true);
			}
			
			if (ItemSelectedState != null)
			{
				ItemSelectedState.SetActive (false);
			}
			
			if (Sell != null)
			{
				Sell.Hide();
			}
		}

		public void UnregisterObservers()
		{
			_resourcePresenter.UnlistenChange(this);
		}

		/// <summary>
		/// Disposes any tracked regiment widgets, then stores the regiments with the highest
		/// CurrentXP first. It does not reload the table, so they show up on the next Reload, for
		/// example the one in ShowInventory.
		/// </summary>
		public void ShowRegiments(IEnumerable<IRegimentPresenter> regiments)
		{
			if (_regimentWidgets.Count > 0)
			{
				FlushRegiments();
			}

			regiments = SortUnits(regiments);

			_regiments = regiments.ToArray();
		}
		
		private IEnumerable<IRegimentPresenter> SortUnits(IEnumerable<IRegimentPresenter> units)
		{
			return units.OrderByDescending(u => u.CurrentXP);
		}
		
		/// <summary>
		/// Replaces the inventory and reloads the table; keepPosition is passed to Reload
		/// unchanged.
		/// </summary>
		public void ShowInventory(IEnumerable<IItemPresenter> items, bool keepPosition)
		{
			_items = items.ToArray();
			
			ScrollTableView.Reload(keepPosition);
		}

		/// <summary>
		/// Swaps the new presenter into the row data and reloads at the same scroll position. An
		/// equipped item refreshes its owner's regiment row; a loose item refreshes its inventory
		/// entry.
		/// </summary>
		public void UpdateItem(IItemPresenter itemPresenter)
		{
			IRegimentPresenter owner = itemPresenter.GetEquippedBy();
			if (owner != null)
			{
				UpdateRegimentWithItemsWidget(owner, itemPresenter);
			}
			else
			{
				UpdateInventoryItem(itemPresenter);
			}
		}

		void UpdateRegimentWithItemsWidget(IRegimentPresenter reg, IItemPresenter itemPresenter)
		{
			// Matches by Id and stores the owner presenter, not the item; if no Id matches,
			// nothing is reloaded.
			for (int i = 0; i < _regiments.Count(); i++)
			{
				if (_regiments[i].Id == reg.Id)
				{
					_regiments[i] = reg;
					ScrollTableView.Reload(true);
					break;
				}
			}
		}

		void UpdateInventoryItem(IItemPresenter item)
		{
			for (int i = 0; i < _items.Count(); i++)
			{
				if (_items[i].Id == item.Id)
				{
					_items[i] = item;
					ScrollTableView.Reload(true);
					break;
				}
			}
		}

		/// <summary>
		/// Called on a currency change; re-checks whether the shown item can be upgraded, using its
		/// current ForgingValidity.
		/// </summary>
		public void ResourceChanged(int amount)
		{
			if (_item != null && _item.Item != null)
			{
				ShowUpgradeButton(_item.Item.ForgingValidity, _item.Item);
			}
		}

		public void ResourceGranted(Vector3? origin)
		{
		}
		
		/// <summary>
		/// Plays the item animation on the visible regiment row, if the table returns that row as a
		/// RegimentWithItemsWidget.
		/// </summary>
		void AnimateRegimentWithItemsWidget(IRegimentPresenter reg, IItemPresenter itemPresenter)
		{
			var widget = ScrollTableView.GetCellAtIndex(cellIndexForRegiment(reg)) as RegimentWithItemsWidget;
			if (widget != null)
			{
				widget.ShowAnimationForItem(itemPresenter);
			}
		}
		
		void AnimateInventoryItem(IItemPresenter item)
		{
			var cell = ScrollTableView.GetCellAtIndex(cellIndexForItem(item)) as ItemsTableCell;
			if (cell != null)
			{
				cell.ShowAnimationForItem(item);
			}
		}

		/// <summary>
		/// Sends the animation to the regiment row when the item is equipped, otherwise to its
		/// inventory row.
		/// </summary>
		public void AnimateItem(IItemPresenter itemPresenter)
		{
			IRegimentPresenter owner = itemPresenter.GetEquippedBy();
			if (owner != null)
			{
				AnimateRegimentWithItemsWidget(owner, itemPresenter);
			}
			else
			{
				AnimateInventoryItem(itemPresenter);
			}
		}
		
		/// <summary>
		/// Resets the upgrade area to the upgradable layout, then switches to the max-level layout
		/// if needed. A null validity leaves the panel untouched.
		/// </summary>
		void ShowUpgradeButton(IValidityPresenter validityPresenter, IItemPresenter item)
		{
			if (validityPresenter == null)
			{
				return;
			}

			Upgrade.CostLabel.color = Color.white;
			UpgradeConfirmationGroup.SetActive(true);
			MaxLevelReached.SetActive(false);
			FutureLevel.gameObject.SetActive(true);
			ItemUpgradeIndicator.SetActive(true);
			// At max level the confirmation group, the future level and the upgrade indicator are
			// hidden, and a message is shown in their place.
			if (validityPresenter.MaxLevelReached)
			{
				UpgradeConfirmationGroup.SetActive(false);
				MaxLevelReached.SetActive(true);
				MaxLevelReachedLabel.text = LocalizationManager.GetLocalizedString("Forge_MaxLevelReached");
				// A level-1 item that is already at max level gets the no-upgrades text instead of
				// the max-level text.
				if (item != null && item.Level == 1)
				{
					MaxLevelReachedLabel.text = LocalizationManager.GetLocalizedString("Forge_NoUpgrades");
				}
				ItemUpgradeIndicator.SetActive(false);
				FutureLevel.gameObject.SetActive(false);
				return;
			}

			if (validityPresenter.IsValid)
			{
				Upgrade.Enable();
				return;
			}

			Upgrade.Enable();

		}

		void ShowCurrentItem(IItemPresenter item)
		{
			// The level number is turned into a localization key, and that key is looked up.
			CurrentLevel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedItemLevel(item.Level));
		}

		/// <summary>
		/// The text is wrapped in NGUI hex color tags, where "[-]" ends the color. Otherwise it
		/// shows the key for the next level: Level 3 looks up the text for level 4.
		/// </summary>
		void ShowFutureItem(IItemPresenter item,IValidityPresenter validity)
		{
			if (validity.MaxLevelReached)
			{
				FutureLevel.text = "[af0000]" + LocalizationManager.GetLocalizedString("Fusion_MaxItemLevel") + "[-]";
			}
			else
			{
				FutureLevel.text = "[00a014]" + LocalizationManager.GetLocalizedString("Forge_Upgrade_To") + " " + LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedItemLevel(item.Level + 1)) + "[-]";
			}
		}
		
		/// <summary>
		/// Disposes the tracked regiment widgets and empties both collections so that a later
		/// ShowRegiments starts clean.
		/// </summary>
		void FlushRegiments()
		{
			foreach (RegimentWithItemsWidget widget in _regimentWidgets)
			{
				widget.Dispose();
			}

			_regimentWidgets.Clear();
			_regimentToWidgetsMap.Clear();
		}
		
		void FlushInventory()
		{
			
		}

		/// <summary>
		/// Counts the regiment rows, which fill table indices 0 to count-1; it gives 0 before
		/// ShowRegiments has run.
		/// </summary>
		int numRegimentCells()
		{
			int result = 0;

			if (_regiments != null)
			{
				result = _regiments.Count();
			}
			
			return result;
		}

		/// <summary>
		/// Finds the table row that holds an item: regiment rows, then two separators, then one row
		/// per four items. With 3 regiments, the item at position 5 goes to row 3 + 2 + 5/4 = 6.
		/// Returns -1 if no item has that Id.
		/// </summary>
		int cellIndexForItem(IItemPresenter item)
		{
			for
			(int i = 0; i < _items.Count(); i++)
			{
				if (_items[i].Id == item.Id)
				{
					return numRegimentCells() + 2 + i/4;
				}
			}
			
			return -1;
		}

		/// <summary>
		/// The regiment's position in _regiments is its row index, since regiment rows come first;
		/// -1 if absent.
		/// </summary>
		int cellIndexForRegiment(IRegimentPresenter reg)
		{
			for (int i = 0; i < _regiments.Count(); i++)
			{
				if (_regiments[i].Id == reg.Id)
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Deselects the slots in the cell that holds the current item and forgets it. The selected
		/// argument is not read.
		/// </summary>
		public void ClearInventorySelection(ItemSlotWidget selected = null)
		{
			if (_currentSelectedItem != null)
			{
				var cell = ScrollTableView.GetCellAtIndex(cellIndexForItem(_currentSelectedItem)) as ItemsTableCell;
				if (cell != null)
				{
					cell.DeselectAll();
				}
				_currentSelectedItem = null;
			}
		}

		/// <summary>
		/// Clears the regiment highlight unless reg is the same reference as the one already
		/// selected. With the default null, any current highlight is cleared.
		/// </summary>
		public void ClearRegimentItemsSelection(IRegimentPresenter reg = null)
		{
			bool selected = _currentSelectedRegiment != null;
			bool diffRegiment = reg != _currentSelectedRegiment;

			if (selected && diffRegiment)
			{
				var regCell = ScrollTableView.GetCellAtIndex(cellIndexForRegiment(_currentSelectedRegiment)) as RegimentWithItemsWidget;
				if (regCell != null)
				{
					regCell.ClearSelection();
				}
				_currentSelectedRegiment = null;
			}
		}
		
		void FlushRegimentsAbleToEquip()
		{
			foreach (RegimentPortraitWidget widget in _regimentsAbleToEquipment)
			{
				widget.Dispose();
			}

			_regimentsAbleToEquipment.Clear();
		}
		
		/// <summary>
		/// Disposes the tracked widgets, drops both highlights and hides the screen.
		/// </summary>
		public void Hide()
		{
			FlushRegiments();

			FlushInventory();

			FlushRegimentsAbleToEquip();

			ClearInventorySelection();
			ClearRegimentItemsSelection();
			ScreenViewHook.Hide();
		}
		
		/// <summary>
		/// Fills the side panel for one item and switches it to the selected state; a null item
		/// leaves the panel untouched. The callers then add the sell button and the highlight.
		/// </summary>
		void SelectItem(IItemPresenter item)
		{

			if (item == null)
			{
				return;
			}

			// Stops the shared icon widget listening to the previous item's upgrade before
			// ShowItem binds it to this one.
			_item.UnListenUpgrading();

			IValidityPresenter validity = item.ForgingValidity;

			if (ItemName != null)
			{
				ItemName.text = item.LocalizedName;
			}

			if (ItemDescription != null)
			{
				ItemDescription.text = item.LocalizedDescription;
			}

			if (ItemRarity != null)
			{
				ItemRarity.text = LocalizationManager.GetLocalizedString(
					NamingConventions.Localization.Rarity(item.Rarity));
				ItemRarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(item.Rarity));
			}

			if (ItemGroup != null)
			{
				ItemGroup.text = LocalizationManager.GetLocalizedString(
					NamingConventions.Localization.ItemGroup(item.ItemGroup));
			}

			if (ForgeTimeLabel != null)
			{
				ForgeTimeLabel.text = LocalizationManager.GetLocalizedStringWithFormat(
					"WorldMap_ProvinceExploration_Popup_TimeRequired", StringUtils.TransformSecondsIntoTimeString(item.ForgingDuration));
				
			}

			if (CurrentLevel != null)
			{
				ShowCurrentItem(item);
			}

			if (FutureLevel != null)
			{
				ShowFutureItem(item,validity);
			}

			if (_item != null)
			{
				_item.ShowItem(item, new ItemDisplayOptions());
			}

			if (Upgrade != null)
			{

				Upgrade.SetCostPresenter(item.ForgingCosts);
				ShowUpgradeButton(validity,item);
			}

			// The tutorial gets "upgradable" or "nonupgradable" from the validity, and a second
			// tutorial trigger further down uses the item Id.
			string feedbackType = "nonupgradable";
			if(validity.IsValid) 
				feedbackType = "upgradable";
			
			GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.ForgeSelectedItem, feedbackType, null);
			
			NoItemSelectedState.SetActive(false);
			ItemSelectedState.SetActive(true);
			
			if (Sell != null)
			{
				Sell.Hide();
			}

			if (CurrentStats != null && StatsAfter != null)
			{
				ShowUpgradingStats(item.AffectedStats, CurrentStats, item.AffectedStatsAfterFusing, StatsAfter, validity.MaxLevelReached);
			}
			
			if (NoItemDetails != null)
			{
				NoItemDetails.gameObject.SetActive(false);
			}

			if (ItemDetails != null)
			{
				ItemDetails.gameObject.SetActive(true);
			}

			GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.InspectForgeItem, item.Id, null);
		}

		/// <summary>
		/// Fills the before column in order and pairs each stat with the after stat of the same
		/// Type, using the same index. Widgets that are not needed get hidden.
		/// </summary>
		void ShowUpgradingStats(IEnumerable<IStatPresenter> statsBefore, ItemStatWidget[] widgetsBefore, IEnumerable<IStatPresenter> statsAfter, ItemStatWidget[] widgetsAfter, bool maxLevelReached)
		{
			int widgetIndex = 0;
			foreach (IStatPresenter statBefore in statsBefore)
			{
				if (widgetIndex < widgetsBefore.Length)
				{
					ItemStatWidget widget = widgetsBefore[widgetIndex];
					widget.Show();
					widget.ShowStat(statBefore.IconName, statBefore.StringValue, statBefore.ShortTitle);
				}

				// The lambda captures the current loop stat, so each lookup finds the after value
				// of that stat only.
				Func<IStatPresenter, bool> filter = s => s.Type == statBefore.Type;
				IStatPresenter statAfter = statsAfter.Where(filter).FirstOrDefault();
				if (statAfter != null)
				{
					var widget = widgetsAfter[widgetIndex];
					widget.Show();
					String stat;
					// When the value does not change, the after widget is shown but left empty, so
					// only stats that change show an after value.
					if (statAfter.Value == statBefore.Value)
					{
						stat = "[3f3934]" + statAfter.StringValue + "[-]";
						widget.ShowEmpty();
					}
					else
					{
						stat = "[3f3934]" + statAfter.StringValue + "[-]";
						widget.ShowStat(statAfter.IconName, stat, statAfter.ShortTitle);
					}
				}

				++widgetIndex;
			}
			
			// statsBefore is counted here after the loop, so an empty sequence shows the no-stats
			// text. Example: 2 stats and 4 widgets hide before widgets 2 and 3.
			ShowNoStatsDescriptionIfNecessary(statsBefore.Count());
			HideStats(widgetsBefore, widgetIndex);
			// At max level every after widget is hidden, including those just filled.
			if (maxLevelReached)
			{
				HideStats(StatsAfter, 0);
			}
			else
			{
				HideStats(widgetsAfter, widgetIndex);
			}
		}

		void ShowNoStatsDescriptionIfNecessary(int amountOfDisplayedStats)
		{
			if (amountOfDisplayedStats == 0)
			{
				NoStatsDescription.gameObject.SetActive(true);
				NoStatsDescription.text = LocalizationManager.GetLocalizedString("Barracks_ItemEquip_BaseWeaponInfo");
			}
			else
			{
				NoStatsDescription.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Hides widgets from startIndex to the end; a startIndex at or past Length hides nothing.
		/// </summary>
		void HideStats(ItemStatWidget[] widgets, int startIndex)
		{
			for (int i = startIndex; i < widgets.Length; i++)
			{
				ItemStatWidget widget = widgets[i];
				widget.Hide();			
			}
		}
		
		/// <summary>
		/// Clears both highlights first, so only one item is marked across the whole table.
		/// </summary>
		void HighlightInventoryItem(IItemPresenter item)
		{
			ClearInventorySelection();
			ClearRegimentItemsSelection();
			_currentSelectedItem = item;
			
			int index = cellIndexForItem(_currentSelectedItem);
			
			var cell = ScrollTableView.GetCellAtIndex(index) as ItemsTableCell;
			if (cell != null)
			{
				cell.SelectItem(item);
			}
		}
		
		/// <summary>
		/// Stores the regiment and the item, and marks the slot in the regiment row if that row is
		/// on screen.
		/// </summary>
		void HighlightRegimentItem(IRegimentPresenter reg, IItemPresenter item, ISlotPresenter slot)
		{
			ClearInventorySelection();
			ClearRegimentItemsSelection();
			_currentSelectedRegiment = reg;
			_currentSelectedItem = item;

			var cell = ScrollTableView.GetCellAtIndex(cellIndexForRegiment(_currentSelectedRegiment)) as RegimentWithItemsWidget;
			if (cell != null)
			{
				cell.SetSelection(slot);
			}
		}
		
		/// <summary>
		/// Scrolls to the regiment's row, which is its index in _regiments; the true argument is
		/// passed to ScrollToIndex.
		/// </summary>
		public void TeleportToRegiment(IRegimentPresenter regiment)
		{
			ScrollTableView.ScrollToIndex(cellIndexForRegiment(regiment), true);
		}

		public void TeleportToArmoryItem(IItemPresenter item)
		{
			ScrollTableView.ScrollToIndex(cellIndexForItem(item), true);
		}
		
		/// <summary>
		/// Inventory items also get a sell button, which is disabled while the item is being
		/// forged.
		/// </summary>
		public void SelectInventoryItem (IItemPresenter item)
		{
			SelectItem(item);
				
			if (Sell != null)
			{
				Sell.Show();
				Sell.Enable();
				if (item.CurrentForging != null)
				{
					Sell.Disable();
				}

				// Only the first sell reward is shown on the button; the loop stops after one.
				foreach (ICostPresenter reward in item.SellRewards)
				{
					Sell.SetCostPresenter(reward);
					break;
				}
			}
			
			if (NoItemStats != null)
			{
				NoItemStats.SetActive (false);
			}
			
			HighlightInventoryItem(item);
		}

		/// <summary>
		/// Equipped items get no sell button; NoItemStats is shown only when the item affects no
		/// stats.
		/// </summary>
		public void SelectEquippedItem (IItemPresenter item)
		{			
			SelectItem(item);	

			if (NoItemStats != null)
			{
				if (item != null) 
				{
					bool statsAvailable = item.AffectedStats.Count() > 0;
					NoItemStats.SetActive (!statsAvailable);
				} 
				else 
				{
					NoItemStats.SetActive (false);
				}
			}
		}

		void ShowRegimentsAbleToEquip(IItemPresenter item)
		{			
			// Disposes the old portrait widgets before asking the item which regiments can equip
			// it.
			if (_regimentsAbleToEquipment.Count > 0)
			{
				FlushRegimentsAbleToEquip();
			}

			IEnumerable<IRegimentPresenter> regiments = item.RegimentsAbleToEquip();
		}

		/// <summary>
		/// A null item just switches the panel to the selected state without the sell button.
		/// Otherwise the regiment's stats after fusing are compared, and the item's slot in the row
		/// is highlighted.
		/// </summary>
		public void SelectRegiment(IRegimentPresenter regiment, IItemPresenter item)
		{
			if (item == null)
			{
				NoItemSelectedState.SetActive(false);
				ItemSelectedState.SetActive(true);
				if (Sell != null)
				{
					Sell.Hide();
				}
				return;
			}

			IStatsPresenter stats = regiment.CompareStatsAfterFusing(item);

			bool positiveChances = false;
			// One stat with a Positive comparison is enough to pick LoadRegimentWithStats.
			for (int i = 0; i < stats.Stats.Values.Count; i++)
			{
				if (stats.Stats.Values[i].Comparision == ComparisionType.Positive)
				{
					positiveChances = true;
					break;
				}
			}
			
			if (positiveChances)
			{
				LoadRegimentWithStats(stats);
			}
			else
			{
				ShowUnchangedRegimentStatsForItem(regiment, item);
			}			

			HighlightRegimentItem(regiment, item, item.Slots);
		}

		private void ShowUnchangedRegimentStatsForItem(IRegimentPresenter regiment, IItemPresenter item)
		{
			NoAllocationTable<StatType, IStatPresenter> stats = regiment.Stats.Stats;
			// The list is emptied just above, so the count is zero here and the label is shown
			// whenever it is assigned.
			DisposeCurrentStatWidgets();

			if (EquippedItemReachedMaxLevelLabel != null)
			{
				EquippedItemReachedMaxLevelLabel.gameObject.SetActive(_statWidgets.Count == 0);
			}
		}

		public void LoadRegimentWithStats(IStatsPresenter statsPresenter)
		{
			NoAllocationTable<StatType, IStatPresenter> stats = statsPresenter.Stats;
			// The same applies here: right after disposal the count is zero, so the label is shown
			// when present.
			DisposeCurrentStatWidgets();

			if (EquippedItemReachedMaxLevelLabel != null)
			{
				EquippedItemReachedMaxLevelLabel.gameObject.SetActive(_statWidgets.Count == 0);
			}
		}

		private void DisposeCurrentStatWidgets()
		{
			foreach (IUIWidget widget in _statWidgets)
			{
				widget.Dispose();	
			}
			_statWidgets.Clear();			
		}
		
		public void HideRegiment()
		{	
		}

		/// <summary>
		/// Bound to every regiment row as SelectItem. It tells the controller, highlights the slot
		/// and then sets the detail panels for an empty or a filled slot.
		/// </summary>
		public void OnRegimentItemClick(RegimentWithItemsWidget widget, IRegimentPresenter regiment, IItemPresenter item, ISlotPresenter slot)
		{
			if (_onRegimentItemSelect != null)
			{
				_onRegimentItemSelect(regiment, item);
			}

			HighlightRegimentItem(regiment, item, slot);
			
			if (item == null)
			{
				NoItemDetails.gameObject.SetActive(true);

				// The text key depends on the slot name and on whether the presenter has any item
				// that this regiment could equip in that slot.
				bool equippableItems = _presenter.GetEquippableItemsForRegimentOnSlot(regiment, slot.Slot).Count() > 0;
				if ( !equippableItems )
				{
					NoItemLabel.text = LocalizationManager.GetLocalizedString(string.Format("ItemSlot_{0}_Empty_Description", slot.Slot));	
				}
				else
				{
					NoItemLabel.text = LocalizationManager.GetLocalizedString(string.Format("ItemSlot_{0}_Empty_With_Equippable_Description", slot.Slot));	
				}

				NoItemStats.SetActive(false);
				ItemDetails.gameObject.SetActive(false);
				
			}
			else
			{
				bool statsAvailable = item.AffectedStats.Count() > 0;

				ItemDetails.gameObject.SetActive(false);
				NoItemStats.SetActive(!statsAvailable);
				NoItemDetails.gameObject.SetActive(false);
				ItemDetails.gameObject.SetActive(true);
			}

		}

		public void OnSellItemClick()
		{
			if (_onSell != null)
			{
				_onSell ();
			}
		}

		public void OnUpgradeItemClick()
		{
			if (_onUpgrade != null)
			{
				_onUpgrade();
			}
		}

		/// <summary>
		/// Portrait clicks pass the widget's regiment to OnSelectEquippableRegiment.
		/// </summary>
		public void HandleOnClicked(RegimentPortraitWidget widget)
		{
			if (OnSelectEquippableRegiment != null) {
				OnSelectEquippableRegiment(widget.Regiment);
			}
		}

		/// <summary>
		/// The selection is cleared before and after the controller callback, so any highlight set
		/// during the callback is undone. The clicked widget then marks itself, and its item
		/// becomes the current one.
		/// </summary>
		public void HandleOnClicked(ItemSlotWidget widget)
		{
			
			ClearInventorySelection();

			if (_onInventoryItemSelect != null)
			{
				_onInventoryItemSelect(widget.Item);
			}

			NoItemDetails.gameObject.SetActive(false);
			ItemDetails.gameObject.SetActive(true);
			ClearRegimentItemsSelection();
			ClearInventorySelection(widget);
			widget.Selected = true;
			_currentSelectedItem = widget.Item;

		}

		/// <summary>
		/// Without regiments the table is empty even when items exist. Example: 3 regiments and 9
		/// items give 3 + 2 + (9 + 3) / 4 = 8 rows; with no items, only the regiment rows remain.
		/// </summary>
		public override int GetNumCells()
		{
			if (_regiments != null)
			{
				return numRegimentCells() + (_items != null && _items.Length > 0 ? 2 + (_items.Length + 3) / 4 : 0);
			}

			return 0;
		}

		public override float GetHeightForCellAtIndex(int index)
		{
			// Every row after the regiments, separators included, uses the item cell's height.
			float result = index < numRegimentCells() ? _regimentWithItemsCellPrefab.Widget.height : _itemsCellPrefab.Widget.height;
			
			return result;
		}

		/// <summary>
		/// Here index is the item row, counted from the first item row. Cells come from the reuse
		/// queue, and only new instances get Init and the click observer.
		/// </summary>
		private IUITableViewCell GetItemCellAtIndex(UIScrollTableView scrollView, int index)
		{
			var result = ScrollTableView.DequeueCellWithReuseIdentifier(ItemsTableCell.ClassReuseIdentifier) as ItemsTableCell;
			if (result == null)
			{
				result = _instantiator.GetInstance<ItemsTableCell>();
				result.Init(_instantiator);

				result.ClickObserver = this;
			}

			// Row r holds items 4r to 4r+3. Example: 9 items put item 8 alone in row 2, with three
			// null slots.
			IItemPresenter[] itemsOfRow = new IItemPresenter[4];
			for (int j = 0; j < 4;j++)
			{
				if (_items.Count() > index * 4 + j)
				{
					itemsOfRow[j] = _items[index * 4 + j];
				}
				else
				{
					itemsOfRow[j] = null;
				}

			}
			result.ShowItems(itemsOfRow, _currentSelectedItem);

			return result;

		}

		/// <summary>
		/// A reused cell may still show another regiment's selection, so after Load it either gets
		/// the current slot again or is cleared.
		/// </summary>
		private IUITableViewCell GetRegimentCellAtIndex(UIScrollTableView scrollView, int i)
		{
			var result = ScrollTableView.DequeueCellWithReuseIdentifier(RegimentWithItemsWidget.ClassReuseIdentifier) as RegimentWithItemsWidget;
			if (result == null)
			{
				result = _instantiator.GetInstance<RegimentWithItemsWidget>();

				result.SelectItem = OnRegimentItemClick;
			}

			result.Load(_regiments[i], _presenter, _instantiator, true);

			// The highlight is restored by Id, so it survives UpdateItem swapping in a new
			// presenter for the same regiment.
			if (_currentSelectedItem != null && _currentSelectedRegiment != null && _regiments[i].Id == _currentSelectedRegiment.Id)
			{
				result.SetSelection(_currentSelectedItem.Slots);
			}
			else
			{
				result.ClearSelection();
			}

			return result;
		}

		/// <summary>
		/// Both separator rows use the same cell type, with no data bound to it.
		/// </summary>
		private IUITableViewCell GetSeparatorCellAtIndex(UIScrollTableView scrollView, int i)
		{
			var result = ScrollTableView.DequeueCellWithReuseIdentifier(TableSeparatorCell.ClassReuseIdentifier) as TableSeparatorCell;
			if (result == null)
			{
				result = _instantiator.GetInstance<TableSeparatorCell>();
			}

			return result;

		}
		
		public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
		{
			// Without regiments no row is produced, which matches GetNumCells returning only the
			// regiment rows or 0.
			if (numRegimentCells() == 0)
			{
				return null;
			}

			IUITableViewCell result = null;
			
			// The item check runs first because it has the higher limit; indices R and R+1 then
			// fall to the separators, and anything lower is a regiment row.
			if (index >= numRegimentCells() + 2)
			{
				return GetItemCellAtIndex(scrollView, index - numRegimentCells() - 2);
			}
			if (index >= numRegimentCells())
			{
				return GetSeparatorCellAtIndex(scrollView, index);
			}
			result = GetRegimentCellAtIndex(scrollView, index);
			
			return result;
		}

	}
}
