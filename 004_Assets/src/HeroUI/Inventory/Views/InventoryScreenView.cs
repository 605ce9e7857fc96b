/*
 * Runs a four-tab inventory screen (items, upgrades, consumables, shards) and also serves as the
 * data source for a scrolling table whose rows each hold four entries. Each Show method first
 * clears the selection of the tab being left, then records the new tab and stores a sorted or
 * filtered list. It can preselect one entry by key, then reloads or clears the table. The table
 * then calls GetNumCells, GetHeightForCellAtIndex and GetCellAtIndex, which all switch on the same
 * tab field and read the same list. Slot clicks come back through the HandleOnClicked overloads,
 * which raise selection events; SelectInventory* fill the detail panel, set the sell cost and
 * highlight the row. Init must run before anything else, because it stores the instantiator and
 * loads the cell prefab that row heights are read from.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;
using Alsanor;

namespace HeroUI.Inventory.Views
{
        /// <summary>
        /// Implements one click-observer interface per slot widget type, so every table cell built
        /// here can hand its slot clicks back to this view through ClickObserver.
        /// </summary>
        public class InventoryScreenView : AUITableViewCellSource, IWidgetClickObserver<ConsumableWidget>, IWidgetClickObserver<ItemSlotWidget>, IWidgetClickObserver<RewardResourceWidget>, IWidgetClickObserver<TrainingCardPortraitWidget>
        {


                // animates the inventory when opening
                public ScreenViewCustomTransition ScreenViewHook;


                /// <summary>
                /// Detail panel that each of the four private Select methods fills with the chosen
                /// item, upgrade, consumable or resource.
                /// </summary>
                public DetailedRewardInformationWidget DetailedInfoWidget;

                [Header( "Detailed element info" )]
                public UILabel ItemName;
                public UILabel ItemDescription;
                public UILabel ItemRarity;
                public UILabel ItemLevel;
                public UILabel ItemGroup;
                public Transform ItemIcon;
                /// <summary>
                /// Fixed pool of stat slots: Deselect hides all of them, and UpdateStatWidgets
                /// fills them in order and drops any stats beyond the array length.
                /// </summary>
                public ItemStatWidget[] StatWidgets;

                [Header( "The rest" )]
                public UITweener BuildUpTween;
                public UITweener BuildDownTween;
                public UIScrollTableView ScrollTableView;
                /// <summary>
                /// Its text is set once, in Init, from the localization key.
                /// </summary>
                public UILabel SelectElementLabel;
                /// <summary>
                /// Shown for items and upgrades and hidden for consumables and shards; its cost
                /// comes from the first sell reward, set in SelectInventoryItem or
                /// SelectInventoryUpgrade.
                /// </summary>
                public ButtonWithCostWidget Sell;

                /// <summary>
                /// Toggled as a pair with NoItemSelectedState: every Select method turns this one
                /// on, and Deselect turns the no-selection state on instead.
                /// </summary>
                public GameObject ItemSelectedState;
                public GameObject NoItemSelectedState;


                /// <summary>
                /// Shown with a tab-specific localized message when the list for the current tab is
                /// empty; each Show method hides it when there is at least one entry.
                /// </summary>
                public GameObject ComingSoonState;
                public UILabel ComingSoonLabel;


                public GameObject ItemDetails;
                public GameObject NoItemDetails;
                public GameObject NoItemStats;

                /// <summary>
                /// Laid out again by AdjustTabHeight after the four tab sprites are resized.
                /// </summary>
                public UITable TabTable;
                public UISprite TabBackground;
                public UISprite ButtonItemsSprite;
                public UISprite ButtonUpgradesSprite;
                public UISprite ButtonShardsSprite;
                public UISprite ButtonConsumablesSprite;

                /// <summary>
                /// Reset reads the UIToggle on this button's GameObject to switch the Items tab
                /// back on.
                /// </summary>
                public UIButton ButtonItems;
                public UIButton ButtonUpgrades;
                public UIButton ButtonShards;
                public UIButton ButtonConsumables;

                public AudioClip SellItemSound;

                /// <summary>
                /// Receives only the current tab, not the selected entry, so the subscriber has to
                /// know what is selected; NonSerialized keeps these delegates out of Unity
                /// serialization.
                /// </summary>
                [NonSerialized]
                public Action<InventoryTab> OnSell;

                                /// <summary>
                                /// The tab events are raised before ItemGroup's visibility is
                                /// changed in the matching tab click handler.
                                /// </summary>
                                [NonSerialized]
                public Action
                OnUpgradesTabSelected;

                                [NonSerialized]
                                public Action
                OnItemsTabSelected;

                [NonSerialized]
                public Action
                OnClose;

                                [NonSerialized]
                                public Action OnConsumablesTabSelected;

                                [NonSerialized]
                                public Action OnShardsTabSelected;

                                /// <summary>
                                /// The selection events are raised from HandleOnClicked with the
                                /// clicked widget's presenter; the detail panel changes only when
                                /// one of the SelectInventory methods is called.
                                /// </summary>
                                [NonSerialized]
                        public Action<IItemPresenter> OnSelectInventoryItem;

                        [NonSerialized]
                        public Action<IUpgradePresenter> OnSelectInventoryUpgrade;

                        [NonSerialized]
                        public Action<IConsumablePresenter> OnSelectInventoryConsumable;
                        [NonSerialized]
                                public Action<IResourcePresenter> OnSelectInventoryResource;





                /// <summary>
                /// The caller's own list, sorted in place and kept by reference; table row r shows
                /// entries 4r to 4r+3.
                /// </summary>
                private List<IItemPresenter> _items;

                private ItemsTableCell _itemsCellPrefab;

                /// <summary>
                /// One selection field per tab; Deselect clears only the field of the tab being
                /// left, and that happens at the start of every Show call.
                /// </summary>
                private IItemPresenter _currentSelectedItem;

                private IUpgradePresenter _currentSelectedUpgrade;
                private IConsumablePresenter _currentSelectedConsumable;
                private IResourcePresenter _currentSelectedResource;

                /// <summary>
                /// Read by Deselect and by every table data source method, so it must match the
                /// list the table is drawing; each Show method sets it only after Deselect.
                /// </summary>
                private InventoryTab _currentTab;
                /// <summary>
                /// Disposed and set to null in Deselect, so a second Deselect does not dispose it
                /// again.
                /// </summary>
                private HeroUIWidget _currentWidget;

                /// <summary>
                /// Creates new table cells and is passed to each new cell's Init.
                /// </summary>
                private IUnityResourceInstantiator _instantiator;

                private IViewPresenter _presenter;

                /// <summary>
                /// Upgrades list taken from ShowUpgrades; it is sorted in place and is the same
                /// list object the caller passed.
                /// </summary>
                private List<IUpgradePresenter> _trainingCards;
                private TrainingCardPortraitWidget _trainingCard;

                /// <summary>
                /// Built by FindAll in ShowResources, so this is a new list and the caller's list
                /// is left unchanged; the same holds for _consumables in ShowConsumables.
                /// </summary>
                private List<IUserResourcePresenter> _resources;
                private List<IConsumablePresenter> _consumables;
                private ConsumableWidget _consumable;

                        /// <summary>
                        /// Must be called before any Show method or table query: the instantiator
                        /// is needed to build cells, and the prefab is needed for row heights.
                        /// </summary>
                        public void Init(IViewPresenter presenter, IUnityResourceInstantiator
                         instantiator)
                {
                        _instantiator = instantiator;
                        _presenter = presenter;


                        // The loaded prefab's Widget height is the base row height that
                        // GetHeightForCellAtIndex uses for every tab.
                        InitCellPrefabs();
                        SelectElementLabel.text = LocalizationManager.GetLocalizedString( "Inventory_Select_Element" );
                }

                        /// <summary>
                        /// Fills the Items tab; itemId, when it is non-empty and matches an entry's
                        /// Id, preselects that entry.
                        /// </summary>
                        public void ShowInventory(List<IItemPresenter> items, bool keepPosition, string itemId = "")
                {
                        // Runs while _currentTab still names the previous tab, so the previous
                        // tab's selection is cleared, and its row is found using that tab's list;
                        // setting the tab first would clear the wrong selection field.
                        Deselect();


                        _currentTab = InventoryTab.Items;
                        // Both sorts work in place on the caller's list; after the second sort the
                        // list is ordered by RarityLevel, ascending.
                        items.Sort((x, y) => x.LocalizedName.CompareTo(y.LocalizedName));
                        items.Sort((x, y) => x.RarityLevel.CompareTo(y.RarityLevel));

                        _items = items;


                        if (items.Count > 0) {
                                ComingSoonState.SetActive(false);
                                // The detail panel is shown before Reload, and Reload builds rows
                                // with _currentSelectedItem, so the matching slot is drawn
                                // highlighted; unlike SelectInventoryItem, this path does not set
                                // the sell cost.
                                if (itemId != string.Empty) {
                                        var selection = _items.Find(t => t.Id == itemId);
                                        if (selection != null) {
                                                _currentSelectedItem = selection;
                                                SelectItem(selection);
                                        }
                                }
                                // keepPosition is passed straight to the table so it can keep the
                                // scroll offset.
                                ScrollTableView.Reload(keepPosition);

                        } else {
                                // An empty list clears the table instead of reloading it;
                                // GetNumCells would report zero rows anyway.
                                ScrollTableView.Clear();
                                ComingSoonState.SetActive(true);
                                ComingSoonLabel.text = LocalizationManager.GetLocalizedString("Inventory_Empty_Items");
                        }
                }

                /// <summary>
                /// Splits the background height over four tabs using integer division; for example,
                /// a height of 401 gives 401/4 + 5 = 105 per tab, so the four tabs together are
                /// 420, taller than the background.
                /// </summary>
                public void AdjustTabHeight() {
                        var perTab = TabBackground.height / 4 + 5;
                        DebugLog.Info("inventory height is: {0} perTab: {1}", TabBackground.height, perTab);
                        ButtonItemsSprite.height = perTab;
                        ButtonUpgradesSprite.height = perTab;
                        ButtonShardsSprite.height = perTab;
                        ButtonConsumablesSprite.height = perTab;

                        // Repositions the table so the tabs are laid out again at their new
                        // heights.
                        TabTable.Reposition();
                }

                        /// <summary>
                        /// Same flow as ShowInventory, but without sorting; consumableId has no
                        /// default, so callers must pass a value, and an empty string skips
                        /// preselection.
                        /// </summary>
                        public void ShowConsumables(List<IConsumablePresenter> consumables, bool keepPosition, string consumableId)
                {
                        Deselect();

                        _currentTab = InventoryTab.Consumables;

                        // Keeps only entries with an Amount above zero, so a row never shows a
                        // depleted consumable; cell indexes refer to this filtered list.
                        _consumables = consumables.FindAll(c => c.Amount > 0);

                        if (_consumables.Count > 0) {
                                ComingSoonState.SetActive(false);
                                if (consumableId != string.Empty) {
                                        var selection = _consumables.Find(t => t.Id == consumableId);
                                        if (selection != null) {
                                                _currentSelectedConsumable = selection;
                                                SelectConsumable(selection);
                                        }
                                }
                                ScrollTableView.Reload(keepPosition);
                        } else {
                                ScrollTableView.Clear();
                                ComingSoonState.SetActive(true);
                                ComingSoonLabel.text = LocalizationManager.GetLocalizedString("Inventory_Empty_Consumables");
                        }
                }
                        /// <summary>
                        /// Fills the Shards tab; selection here is keyed by resource Type instead
                        /// of Id.
                        /// </summary>
                        public void ShowResources(List<IUserResourcePresenter> resources, bool keepPosition, string resourceId = "")
                        {
                                Deselect();
                                _currentTab = InventoryTab.Shards;

                                // Keeps entries whose Type contains "_token" and whose Amount is
                                // above zero; all later lookups index into this filtered list.
                                _resources = resources.FindAll(userRes => {
                                        var res = userRes as IResourcePresenter;
                                        return res.Amount > 0 && res.Type.Contains("_token");
                                });

                                if (_resources.Count > 0) {
                                        ComingSoonState.SetActive(false);
                                        if (resourceId != string.Empty) {
                                                // Matched on Type, the same key that
                                                // cellIndexForResources uses to find the row.
                                                var selection = _resources.Find(t => t.Type == resourceId);
                                                if (selection != null) {
                                                        _currentSelectedResource = selection;
                                                        SelectResource(selection);
                                                }
                                        }
                                        ScrollTableView.Reload(keepPosition);
                                } else {
                                        ScrollTableView.Clear();
                                        ComingSoonState.SetActive(true);
                                        ComingSoonLabel.text = LocalizationManager.GetLocalizedString("Inventory_Empty_Shards");
                                }
                        }


                /// <summary>
                /// Same flow as ShowInventory for upgrades; the first sort looks up both localized
                /// names at every comparison, and after the second sort the list is ordered by
                /// QualityLevel, ascending.
                /// </summary>
                public void ShowUpgrades(List<IUpgradePresenter> upgrades, bool keepPosition, string upgradeId = "")
                {
                        Deselect();

                        _currentTab = InventoryTab.Upgrades;

                        upgrades.Sort((x, y) => LocalizationManager.GetLocalizedString(x.Name).CompareTo(LocalizationManager.GetLocalizedString(y.Name)));
                        upgrades.Sort((x, y) => x.QualityLevel.CompareTo(y.QualityLevel));

                        _trainingCards = upgrades;

                        if (upgrades.Count > 0) {
                                ComingSoonState.SetActive(false);
                                if (upgradeId != string.Empty) {
                                        var selection = _trainingCards.Find(t => t.Id == upgradeId);
                                        if (selection != null) {
                                                _currentSelectedUpgrade = selection;
                                                SelectUpgrade(selection);
                                        }
                                }
                                ScrollTableView.Reload(keepPosition);
                        } else {
                                ScrollTableView.Clear();
                                ComingSoonState.SetActive(true);
                                ComingSoonLabel.text = LocalizationManager.GetLocalizedString("Inventory_Empty_Upgrades");
                        }
                }

                /// <summary>
                /// Loads the shared row prefab once; it is used only for its height, since cells
                /// are created through the instantiator.
                /// </summary>
                private void InitCellPrefabs()
                {
                        _itemsCellPrefab = ResourcesManager.Instance.Load<ItemsTableCell>(LoadingConstants.ITEMSCELL);
                }

                /// <summary>
                /// The null check means a screen with no close subscriber simply ignores the press.
                /// </summary>
                public void OnClosePressed()
                {
                        if (OnClose != null) {
                                OnClose();
                        }
                }

                /// <summary>
                /// Switches the Items tab toggle on; it does not reload the table or change
                /// _currentTab itself.
                /// </summary>
                public void Reset()
                {
                        var button = ButtonItems.gameObject.GetComponent<UIToggle>();
                        button.Set(true);
                }

                /// <summary>
                /// Clears only the current tab's selection, because the other tabs' lists may not
                /// match what the table is showing; it then switches to the no-selection state and
                /// hides the stat slots.
                /// </summary>
                public void Deselect()
                {
                        if (_currentTab == InventoryTab.Upgrades) {
                                ClearInventoryUpgradeSelection();
                        }

                        if (_currentTab == InventoryTab.Items) {
                                ClearInventoryItemSelection();
                        }

                        if (_currentTab == InventoryTab.Consumables) {
                                ClearInventoryConsumableSelection();
                        }

                        if (_currentTab == InventoryTab.Shards) {
                                ClearInventoryShardsSelection();
                        }

                        NoItemSelectedState.SetActive(true);
                        ItemSelectedState.SetActive(false);

                        HideStatWidgets();

                        if (_currentWidget != null) {
                                _currentWidget.Dispose();
                                _currentWidget = null;
                        }
                }

                /// <summary>
                /// Shows the detail panel and the Sell button, but leaves the sell cost as it was;
                /// SelectInventoryItem sets the cost after calling this.
                /// </summary>
                private void SelectItem(IItemPresenter item)
                {
                        DetailedInfoWidget.Show(item);

                        Sell.Show();

                        NoItemSelectedState.SetActive(false);
                        ItemSelectedState.SetActive(true);
                }

                /// <summary>
                /// Forwards the current tab so the subscriber can decide whether an item or an
                /// upgrade is being sold.
                /// </summary>
                public void OnSellItemClick()
                {
                        if (OnSell != null) {
                                OnSell(_currentTab);
                        }
                }

                /// <summary>
                /// The ItemGroup label is visible only on the Items tab; each of the other tab
                /// handlers hides it.
                /// </summary>
                public void OnItemsTabClick()
                {
                        if (OnItemsTabSelected != null) {
                                OnItemsTabSelected();
                        }
                        ItemGroup.gameObject.SetActive(true);
                }

                public void OnUpgradesTabClick()
                {
                        if (OnUpgradesTabSelected != null) {
                                OnUpgradesTabSelected();
                        }
                        ItemGroup.gameObject.SetActive(false);
                }

                public void OnShardsTabClick()
                {
                        if (OnShardsTabSelected != null){
                                OnShardsTabSelected();
                        }
                        ItemGroup.gameObject.SetActive(false);
                }

                public void OnConsumablesTabClick()
                {
                        if (OnConsumablesTabSelected != null){
                                OnConsumablesTabSelected();
                        }

                        ItemGroup.gameObject.SetActive(false);
                }

                        /// <summary>
                        /// Public entry for selecting an item: it fills the details, takes only the
                        /// first sell reward as the button cost (with no rewards, the previous cost
                        /// stays), then highlights the row.
                        /// </summary>
                        public void SelectInventoryItem(IItemPresenter item)
                {
                        SelectItem(item);
                        foreach (var cost in item.SellRewards) {
                                Sell.SetCostPresenter(cost);
                                break;
                        }
                        HighlightInventoryItem(item);
                }

                /// <summary>
                /// Consumables have no sell cost, because SelectConsumable hides the Sell button.
                /// </summary>
                public void SelectInventoryConsumable(IConsumablePresenter consumable)
                {
                        SelectConsumable(consumable);

                        HighlightInventoryConsumable(consumable);

                }
                /// <summary>
                /// Resources behave like consumables: details are shown, Sell is hidden, and the
                /// shard row is highlighted.
                /// </summary>
                public void SelectInventoryResource(IResourcePresenter resource) {
                SelectResource(resource);

                HighlightInventoryResource(resource);
        }

        /// <summary>
        /// Like SelectInventoryItem, but the Sell button is enabled only when the upgrade has at
        /// least one sell reward, from which the first is used as the cost.
        /// </summary>
        public void SelectInventoryUpgrade(IUpgradePresenter upgrade)
                {
                        SelectUpgrade(upgrade);

                        foreach (var sell in upgrade.SellRewards) {
                                Sell.SetCostPresenter(sell);
                                Sell.Enable();
                                break;
                        }


                        HighlightInventoryUpgrade(upgrade);
                }

                /// <summary>
                /// Hides Sell, so consumables cannot be sold from this screen.
                /// </summary>
                private void SelectConsumable(IConsumablePresenter consumable) {


                        DetailedInfoWidget.Show(consumable);

                        Sell.Hide();


                        NoItemSelectedState.SetActive(false);
                        ItemSelectedState.SetActive(true);
                }
                        /// <summary>
                        /// Hides Sell, as for consumables, so shards cannot be sold here.
                        /// </summary>
                        private void SelectResource(IResourcePresenter resource) {
                                DetailedInfoWidget.Show(resource);

                                Sell.Hide();


                                NoItemSelectedState.SetActive(false);
                                ItemSelectedState.SetActive(true);
                        }


                        /// <summary>
                        /// Shows Sell, but the cost and enabled state are set afterwards by
                        /// SelectInventoryUpgrade.
                        /// </summary>
                        private void SelectUpgrade(IUpgradePresenter upgrade)
                {
                        DetailedInfoWidget.Show(upgrade);

                        Sell.Show();


                        NoItemSelectedState.SetActive(false);
                        ItemSelectedState.SetActive(true);
                }

                /// <summary>
                /// Clears the old highlight using the old item's row before storing the new one;
                /// otherwise the old slot would stay highlighted.
                /// </summary>
                private void HighlightInventoryItem(IItemPresenter item)
                {
                        ClearInventoryItemSelection();
                        _currentSelectedItem = item;
                        // The as-cast gives null when the table returns no cell or a cell of
                        // another type; the stored selection is still drawn later, because
                        // GetItemCellAtIndex passes it to ShowItems.
                        ItemsTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForItem(_currentSelectedItem)) as ItemsTableCell;
                        if (cell != null) {
                                cell.SelectItem(item);
                        }

                }

                        /// <summary>
                        /// Same pattern as HighlightInventoryItem for the Consumables tab's
                        /// filtered list.
                        /// </summary>
                        private void HighlightInventoryConsumable(IConsumablePresenter consumable)
                {
                        ClearInventoryConsumableSelection();
                        _currentSelectedConsumable = consumable;
                        ConsumablesTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForConsumable(_currentSelectedConsumable)) as ConsumablesTableCell;
                        if (cell != null) {
                                cell.SelectItem(consumable);
                        }

                }

                        /// <summary>
                        /// Same pattern, finding the shard row by resource Type.
                        /// </summary>
                        private void HighlightInventoryResource(IResourcePresenter resource)
                        {
                                ClearInventoryShardsSelection();
                                _currentSelectedResource = resource;
                                ShardsTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForResources(_currentSelectedResource)) as ShardsTableCell;
                                if (cell != null) {
                                        cell.SelectResource(resource);
                                }
                        }


                /// <summary>
                /// Same pattern for the Upgrades tab's sorted list.
                /// </summary>
                private void HighlightInventoryUpgrade(IUpgradePresenter upgrade)
                {
                        ClearInventoryUpgradeSelection();
                        _currentSelectedUpgrade = upgrade;
                        UpgradesTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForUpgrade(_currentSelectedUpgrade)) as UpgradesTableCell;
                        if (cell != null) {
                                cell.SelectUpgrade(upgrade);
                        }

                }

                /// <summary>
                /// Linear search by Id that returns the row, not the position; for example,
                /// position 6 gives row 6/4 = 1, and a missing Id gives -1.
                /// </summary>
                private int cellIndexForConsumable(IConsumablePresenter consumable)
                {
                        for (int i = 0; i < _consumables.Count; i++) {
                                var curr = _consumables[i];
                                if (curr.Id == consumable.Id) {
                                        return i / 4;
                                }
                        }
                        return -1;
                }

                        /// <summary>
                        /// Row lookup for shards, matched on Type; position 9 gives row 2, and no
                        /// match gives -1.
                        /// </summary>
                        private int cellIndexForResources(IResourcePresenter resource) {
                                for (int i = 0; i < _resources.Count; i++) {
                                        var curr = _resources[i];
                                        if (curr.Type == resource.Type) {
                                                return i / 4;
                                        }
                                }
                                return -1;
                        }

                /// <summary>
                /// Row lookup for upgrades by Id within the sorted list.
                /// </summary>
                private int cellIndexForUpgrade(IUpgradePresenter upgrade)
                {
                        for (int i = 0; i < _trainingCards.Count; i++) {
                                var curr = _trainingCards[i];
                                if (curr.Id == upgrade.Id) {
                                        return i / 4;
                                }
                        }
                        return -1;
                }

                /// <summary>
                /// Row lookup for items by Id within the sorted list; it needs _items to be set by
                /// ShowInventory.
                /// </summary>
                private int cellIndexForItem(IItemPresenter item)
                {
                        for (int i = 0; i < _items.Count; i++) {
                                var curr = _items[i];
                                if (curr.Id == item.Id) {
                                        return i / 4;
                                }
                        }
                        return -1;
                }


                /// <summary>
                /// Unhighlights every slot in the row holding the stored item, then forgets the
                /// item; with no stored item it does nothing.
                /// </summary>
                public void ClearInventoryItemSelection()
                {
                        if (_currentSelectedItem != null) {
                                ItemsTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForItem(_currentSelectedItem)) as ItemsTableCell;
                                if (cell != null) {
                                        cell.DeselectAll();
                                }
                                _currentSelectedItem = null;
                        }
                }

                /// <summary>
                /// Same as the item version, for the Shards tab.
                /// </summary>
                public void ClearInventoryShardsSelection(){

                        if (_currentSelectedResource != null) {
                                ShardsTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForResources(_currentSelectedResource)) as ShardsTableCell;
                                if (cell != null) {
                                        cell.DeselectAll();
                                }
                                _currentSelectedResource = null;
                        }
                }

                /// <summary>
                /// Same as the item version, for the Consumables tab.
                /// </summary>
                public void ClearInventoryConsumableSelection()
                {
                        if (_currentSelectedConsumable != null){
                                ConsumablesTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForConsumable(_currentSelectedConsumable)) as ConsumablesTableCell;
                                if (cell != null){
                                        cell.DeselectAll();
                                }
                                _currentSelectedConsumable = null;
                        }
                }

                /// <summary>
                /// Same as the item version, for the Upgrades tab.
                /// </summary>
                public void ClearInventoryUpgradeSelection()
                {
                        if (_currentSelectedUpgrade != null) {
                                UpgradesTableCell cell = ScrollTableView.GetCellAtIndex(cellIndexForUpgrade(_currentSelectedUpgrade)) as UpgradesTableCell;
                                if (cell != null) {
                                        cell.DeselectAll();
                                }
                                _currentSelectedUpgrade = null;
                        }
                }

                        /// <summary>
                        /// Clears the previous shard highlight, raises the event with the widget's
                        /// resource, then marks the clicked widget itself; _currentSelectedResource
                        /// is set only if the subscriber calls SelectInventoryResource.
                        /// </summary>
                        public void HandleOnClicked(RewardResourceWidget widget) {
                                ClearInventoryShardsSelection();
                                if (OnSelectInventoryResource != null) {
                                        OnSelectInventoryResource(widget.Resource);
                                }
                                widget.Select();
                        }

                /// <summary>
                /// Same order as the resource handler, for consumable slots.
                /// </summary>
                public void HandleOnClicked(ConsumableWidget widget)
                {
                        ClearInventoryConsumableSelection();
                        if (OnSelectInventoryConsumable != null){
                                OnSelectInventoryConsumable(widget.Consumable);
                        }
                        widget.Select();
                }

                /// <summary>
                /// Same order as the resource handler, for upgrade portrait slots.
                /// </summary>
                public void HandleOnClicked(TrainingCardPortraitWidget widget)
                {
                        ClearInventoryUpgradeSelection();
                        if (OnSelectInventoryUpgrade != null){
                                OnSelectInventoryUpgrade(widget.Upgrade);
                        }
                        widget.Select();
                }


                /// <summary>
                /// Item clicks clear the selection both before and after the event, so any
                /// selection the subscriber set during the callback is dropped.
                /// </summary>
                public void HandleOnClicked(ItemSlotWidget widget)
                {
                        ClearInventoryItemSelection();
                        if (OnSelectInventoryItem != null) {
                                OnSelectInventoryItem(widget.Group);
                        }
                        ClearInventoryItemSelection();
                        // Marks the clicked widget and stores its Group directly, so the clicked
                        // item ends up as the only recorded item selection.
                        widget.Selected = true;
                        _currentSelectedItem = widget.Group;
                }

                /// <summary>
                /// Hides every slot first, so stats left over from a previous selection do not stay
                /// visible; for example, five stats with three slots show only the first three.
                /// </summary>
                private void UpdateStatWidgets(List<IStatPresenter> stats)
                {
                        HideStatWidgets();


                        int i = 0;
                        foreach (var stat in stats) {
                                if (i >= StatWidgets.Length) {
                                        break;
                                }
                                StatWidgets[i].gameObject.SetActive(true);

                                string valueText = stat.StringValue;

                                StatWidgets[i].ShowStat(stat.IconName, valueText, stat.ShortTitle);

                                i++;
                        }
                }

                /// <summary>
                /// Called from Deselect, so clearing a selection always hides all stat slots.
                /// </summary>
                private void HideStatWidgets()
                {
                        foreach (ItemStatWidget statWidget in StatWidgets) {
                                statWidget.gameObject.SetActive(false);
                        }
                }

                ///  TABLE VIEW DATA SOURCE PROTOCOL
                public override int GetNumCells()
                {
                        // Rows hold four entries, so (count + 3) / 4 rounds up: 0 entries give 0
                        // rows, 4 give 1, 5 give 2; a list that is still null, before its Show
                        // call, gives 0.
                        switch (_currentTab) {
                        case InventoryTab.Items:
                                return _items == null ? 0 :  (  _items.Count + 3) / 4;
                        case InventoryTab.Upgrades:
                                return _trainingCards == null ? 0 : (_trainingCards.Count + 3) / 4;
                        case InventoryTab.Consumables:
                                return _consumables == null ? 0 : (_consumables.Count + 3) / 4;
                        case InventoryTab.Shards:
                                return _resources == null ? 0 : (_resources.Count + 3) / 4;
                        }
                        // Reached only if _currentTab holds a value outside the four handled tabs.
                        return 0;
                }

                /// <summary>
                /// Every row in a tab has the same height, so index is not used; this needs Init to
                /// have loaded the prefab.
                /// </summary>
                public override float GetHeightForCellAtIndex(int index)
                {
                        float height = 0f;
                        switch (_currentTab) {
                        case InventoryTab.Items:
                                height = _itemsCellPrefab.Widget.height;
                                break;
                        case InventoryTab.Upgrades:
                                height = _itemsCellPrefab.Widget.height;
                                break;
                        case InventoryTab.Consumables:
                                // Consumable and shard rows are 20 units shorter than the prefab
                                // height used for item and upgrade rows.
                                height = _itemsCellPrefab.Widget.height - 20;
                                break;
                        case InventoryTab.Shards:
                                height = _itemsCellPrefab.Widget.height - 20;
                                break;
                        }
                        return height;
                }

                /// <summary>
                /// Builds one row for the Items tab; it returns null for an empty list, although
                /// ShowInventory clears the table in that case.
                /// </summary>
                private IUITableViewCell GetItemCellAtIndex(UIScrollTableView scrollView, int index)
                {
                        if ( _items.Count == 0 ) {
                                return null;
                        }

                        // Reuses a recycled row when the table has one; only newly created rows
                        // get Init and ClickObserver, and recycled rows keep theirs.
                        ItemsTableCell cell = ScrollTableView.DequeueCellWithReuseIdentifier( ItemsTableCell.ClassReuseIdentifier ) as ItemsTableCell;
                        if ( cell == null ) {
                                cell = _instantiator.GetInstance<ItemsTableCell>();
                                cell.Init(_instantiator);
                                // Routes slot clicks in this row to
                                // HandleOnClicked(ItemSlotWidget).
                                cell.ClickObserver = this;
                        }
                        // Fills four slots from position index*4 on; for example, with 6 items,
                        // row 1 gets items 4 and 5, and slots 2 and 3 are null.
                        IItemPresenter[] itemArray = new IItemPresenter[4];

                        for (int i = 0; i < 4; i++) {
                                if (_items.Count > index * 4 + i) {
                                        itemArray[i] = _items[index * 4 + i];
                                } else {
                                        itemArray[i] = null;
                                }
                        }
                        // Passing the stored selection lets the cell highlight the selected item
                        // whenever its row is built or reused.
                        cell.ShowItems(itemArray, _currentSelectedItem);
                        return cell;
                }

                /// <summary>
                /// Upgrade row builder; it has the same structure as the item version and
                /// highlights _currentSelectedUpgrade.
                /// </summary>
                private IUITableViewCell GetUpgradeCellAtIndex(UIScrollTableView scrollView, int index)
                {
                        if (_trainingCards.Count == 0) {
                                return null;
                        }


                        UpgradesTableCell cell = ScrollTableView.DequeueCellWithReuseIdentifier(UpgradesTableCell.ClassReuseIdentifier) as UpgradesTableCell;
                        if (cell == null) {
                                cell = _instantiator.GetInstance<UpgradesTableCell>();
                                cell.Init(_instantiator);
                                cell.ClickObserver = this;
                        }
                        IUpgradePresenter[] itemArray = new IUpgradePresenter[4];

                        for (int i = 0; i < 4; i++) {
                                if (_trainingCards.Count > index * 4 + i) {
                                        itemArray[i] = _trainingCards[index * 4 + i];
                                } else {
                                        itemArray[i] = null;
                                }
                        }

                        cell.ShowUpgrades(itemArray, _currentSelectedUpgrade);
                        return cell;

                }

                /// <summary>
                /// Shard row builder over the filtered resource list; it highlights
                /// _currentSelectedResource.
                /// </summary>
                private IUITableViewCell GetShardsCellAtIndex(UIScrollTableView scrollView, int index) {
                        if (_resources.Count == 0) {
                                return null;
                        }


                        ShardsTableCell cell = ScrollTableView.DequeueCellWithReuseIdentifier(ShardsTableCell.ClassReuseIdentifier) as ShardsTableCell;
                        if (cell == null) {
                                cell = _instantiator.GetInstance<ShardsTableCell>();
                                cell.Init(_instantiator);
                                cell.ClickObserver = this;
                        }
                        IResourcePresenter[] itemArray = new IResourcePresenter[4];

                        for (int i = 0; i < 4; i++) {
                                if (_resources.Count > index * 4 + i) {
                                        itemArray[i] = _resources[index * 4 + i];
                                } else {
                                        itemArray[i] = null;
                                }
                        }

                        cell.ShowResources(itemArray, _currentSelectedResource);
                        return cell;

                }

                /// <summary>
                /// Consumable row builder over the filtered list; it highlights
                /// _currentSelectedConsumable.
                /// </summary>
                private IUITableViewCell GetConsumablesCellAtIndex(UIScrollTableView scrollView, int index)
                {

                        if (_consumables.Count == 0) {
                                return null;
                        }

                        ConsumablesTableCell cell = ScrollTableView.DequeueCellWithReuseIdentifier( ConsumablesTableCell.ClassReuseIdentifier ) as ConsumablesTableCell;
                        if (cell == null) {
                                cell = _instantiator.GetInstance<ConsumablesTableCell>();
                                cell.Init(_instantiator);
                                cell.ClickObserver = this;
                        }
                        IConsumablePresenter[] itemArray = new IConsumablePresenter[4];

                        for (int i = 0; i < 4; i++) {
                                if (_consumables.Count > index * 4 + i) {
                                        itemArray[i] = _consumables[index * 4 + i];
                                } else {
                                        itemArray[i] = null;
                                }                        }

                        cell.ShowConsumables(itemArray, _currentSelectedConsumable);
                        return cell;
                }

                /// <summary>
                /// Chooses the row builder for the current tab; an unknown tab gives no cell.
                /// </summary>
                public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
                {
                        switch ( _currentTab ) {
                                case InventoryTab.Items:
                                        return GetItemCellAtIndex(scrollView, index);
                                case InventoryTab.Upgrades:
                                        return GetUpgradeCellAtIndex(scrollView, index);
                                case InventoryTab.Shards:
                                        return GetShardsCellAtIndex(scrollView, index);
                                case InventoryTab.Consumables:
                                        return GetConsumablesCellAtIndex(scrollView, index);
                                default:
                                        return null;


                        }
                }
        }
}
