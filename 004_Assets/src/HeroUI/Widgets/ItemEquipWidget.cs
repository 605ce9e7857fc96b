/*
 * Renders one item as a table cell with name, rarity, group, level, stat rows and equip, forge and
 * sell controls, and reports clicks through the OnSelect, OnEquip, OnForge and OnSell callbacks.
 * Init must run first: it stores the display options, builds the inner ItemSlotWidget under Icon
 * and binds the network buttons. ShowItem then fills the labels, hands the item to the slot widget
 * and picks the visible action container from the regiment's star level. Selection is mirrored on
 * both the frame and the inner slot.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ItemEquipWidget :
        UIWidget<ItemEquipWidget>, IWidgetClickObserver<ItemEquipWidget>, IUITableViewCell
    {

        public Transform Icon;

        public List<ItemStatWidget> Stats;
        public UILabel Title;

        public UIButton ContainerButton;

        public UILabel Description;
        public UILabel NoStatsDescription;

        public UILabel Rarity;
        public UILabel Group;
        public UILabel Level;

        public UIButton ForgeButton;

        public NetworkOperationUIButton EquipButton;
        public NetworkOperationUIButton SellButton;

        public GameObject BackgroundSelected;
        public GameObject Background;

        public GameObject EquipContainer;
        public GameObject CantEquipContainer;
        public GameObject ForgeContainer;

        public GameObject[] starRatings;
        public UITable starTable;

        private ItemSlotWidget _itemWidget;

        private IItemPresenter _item;

        private Action<ItemEquipWidget> _onSelect;
        private Action<IItemPresenter> _onEquip;
        private Action<IItemPresenter> _onForge;
        private Action<IItemPresenter> _onSell;


        public bool IsForgeFeatureEnabled{ get; set; }

        /// <summary>
        /// Every instance reports this same identifier through ReuseIdentifier, so a table treats
        /// all these cells as one kind.
        /// </summary>
        public static readonly string ClassReuseIdentifier = "ItemEquipWidgetTableViewCell";

        public string ReuseIdentifier
        {
            get { return ClassReuseIdentifier; }
        }

        public UIWidget Widget { get { return gameObject.GetComponent<UIWidget>(); } }

        public Action<ItemEquipWidget> OnSelect
        {
            get { return _onSelect; }
            set { _onSelect = value; }
        }

        public Action<IItemPresenter> OnEquip
        {
            get { return _onEquip; }
            set { _onEquip = value; }
        }

        public Action<IItemPresenter> OnForge
        {
            get { return _onForge; }
            set { _onForge = value; }
        }

        public Action<IItemPresenter> OnSell
        {
            get { return _onSell; }
            set { _onSell = value; }
        }

        public IItemPresenter Item
        {
            get { return _item; }
        }

        private ItemEquipWidgetDisplayOptions _displayOptions;

        /// <summary>
        /// Must precede ShowItem, MarkItemSelected and Clear, which use the slot widget created
        /// here. The equip and sell buttons are optional, and each one present is bound to
        /// networkStatus.
        /// </summary>
        public void Init(IUnityResourceInstantiator instantiator, INetworkStatusPresenter networkStatus, ItemEquipWidgetDisplayOptions displayOptions = default(ItemEquipWidgetDisplayOptions))
        {
            _displayOptions = displayOptions;
            CreateItemWidget(instantiator);

            if (_displayOptions.HideSelectionFrame)
            {
                BackgroundSelected.gameObject.SetActive(false);
            }

            if (EquipButton != null)
            {
                EquipButton.ListenOnNetworkStatus(networkStatus);
            }
            if (SellButton != null)
            {
                SellButton.ListenOnNetworkStatus(networkStatus);
            }
        }

        private void CreateItemWidget(IUnityResourceInstantiator instantiator)
        {
            // Without an Icon anchor no slot widget is created and _itemWidget stays null; the
            // click handlers check for that.
            if (Icon == null)
            {
                return;
            }

            // The slot widget is spawned at the anchor's origin, and any sprite on the anchor
            // itself is disabled so only the spawned widget draws there.
            _itemWidget = instantiator.GetInstance<ItemSlotWidget>(Icon, Vector3.zero);

            var spriteContainer = Icon.GetComponent<UISprite>();
            if (spriteContainer != null)
            {
                spriteContainer.enabled = false;
            }
        }

        bool regimentIsLocked = false;
        int regimentStarLevel = 0;

        /// <summary>
        /// Stores the item and star level for updateButtonVisibility and the click callbacks. The
        /// button is renamed from BaseId and Level, giving each item and level a distinct object
        /// name.
        /// </summary>
        public void ShowItem(IItemPresenter item, bool regimentIsLocked, int regimentStarLevel)
        {
            _item = item;
            this.regimentIsLocked = regimentIsLocked;
            this.regimentStarLevel = regimentStarLevel;

            ContainerButton.name = "ItemEquipWidget_" + item.BaseId + "_Level_" + item.Level;
            Title.text = item.LocalizedName;
            Description.text = item.LocalizedDescription;
            Rarity.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(item.Rarity));
            Rarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(item.Rarity));
            Group.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ItemGroup(item.ItemGroup));
            Level.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedItemLevel(item.Level));

            // The inner slot ignores clicks and shows a counter, which UpdateCount then fills with
            // the stateful amount.
            _itemWidget.ShowItem(item, new ItemDisplayOptions { DisableCollider = true, ShowCounter = true});
            _itemWidget.UpdateCount(item.Stateful.Amount());

            var displayedStatIndex = 0;
            // Stats fill the rows in order, and stats beyond the last row are skipped. With 5
            // stats and 3 rows, rows 0-2 are filled, displayedStatIndex ends at 3 and
            // HideUnusedStats hides nothing. With 0 stats, every row is hidden.
            foreach (var stat in item.AffectedStats)
            {
                if (displayedStatIndex >= Stats.Count)
                {
                    continue;
                }

                Stats[displayedStatIndex].ShowStat(stat.IconName, stat.StringValue, stat.ShortTitle);
                displayedStatIndex++;
            }

            HideUnusedStats(displayedStatIndex);
            // Uses the item's full stat count rather than the rows shown, so the fallback text
            // appears only when the item has no stats at all.
            ShowNoStatsDescriptionIfNecessary(item.AffectedStats.Count());
            updateButtonVisibility();
        }

        /// <summary>
        /// CantEquipContainer and EquipContainer are set to opposite states, based on whether the
        /// item fits a regiment of the stored star level. ForgeContainer is hidden here;
        /// ShowEquippedItem can turn it on.
        /// </summary>
        private void updateButtonVisibility()
        {
            var canBeEquipped = _item.CanBeEquippedByRegimentOfStarLevel(regimentStarLevel);
            bool canBeForged = false;
            
            CantEquipContainer.gameObject.SetActive(!canBeEquipped);
            if (!canBeEquipped)
            {
                // When equipping is blocked, the first requiredLevel stars are shown and the rest
                // hidden, capped at the array length. For example, 2 with 5 stars shows stars 0-1,
                // and 7 shows all 5. The table is then repositioned. This is skipped if
                // starRatings or starTable is unset.
                int requiredLevel = _item.GetRequiredStarLevel();
                //if the rating widget is available, set the stars as disabled/enabled.
                if (starRatings != null && starTable != null)
                {
                    //disable all of them
                    for (int i = 0; i < starRatings.Length; i++)
                        starRatings[i].SetActive(false);

                    // but enable as many as they're required
                    for (int i = 0; i < Math.Min(requiredLevel, starRatings.Length); i++)
                        starRatings[i].SetActive(true);

                    //repositiong them
                    starTable.Reposition();
                }
            }
            EquipContainer.gameObject.SetActive(canBeEquipped);
            ForgeContainer.gameObject.SetActive(canBeForged);
        }

        private void ShowNoStatsDescriptionIfNecessary(int amountOfDisplayedStats)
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

        private void HideUnusedStats(int statIndex)
        {
            for (; statIndex < Stats.Count; statIndex++)
            {
                Stats[statIndex].Hide();
            }
        }

        /// <summary>
        /// Runs the normal ShowItem path, then overrides its result: background, equip,
        /// cannot-equip and sell are hidden, and forge follows IsForgeFeatureEnabled. These lines
        /// must come after ShowItem, whose updateButtonVisibility sets the same containers.
        /// </summary>
        public void ShowEquippedItem(IItemPresenter item, int regimentStarLevel)
        {
            ShowItem(item, false, regimentStarLevel);
            Background.gameObject.SetActive(false);
            ForgeContainer.gameObject.SetActive(IsForgeFeatureEnabled);
            EquipContainer.gameObject.SetActive(false);
            CantEquipContainer.gameObject.SetActive(false);
            SellButton.gameObject.SetActive(false);
        }


        /// <summary>
        /// Each click handler first passes the click to the inner slot, which ends its new-item
        /// shine, then invokes the matching callback if one is set. OnSelectClick passes the cell
        /// itself rather than the item.
        /// </summary>
        public void OnForgeClick()
        {
            if (_itemWidget != null)
            {
                _itemWidget.HandleOnClicked();
            }
            if (_onForge != null)
            {
                _onForge(Item);
            }
        }

        public void OnEquipClick()
        {
            if (_itemWidget != null)
            {
                _itemWidget.HandleOnClicked();
            }
            if (_onEquip != null)
            {
                _onEquip(Item);
            }
        }

        public void OnSellClick()
        {
            if (_itemWidget != null)
            {
                _itemWidget.HandleOnClicked();
            }
            if (_onSell != null)
            {
                _onSell(Item);
            }
        }

        public void OnSelectClick()
        {
            if (_itemWidget != null)
            {
                _itemWidget.HandleOnClicked();
            }
            if (_onSelect != null)
            {
                _onSelect(this);
            }
        }

        /// <summary>
        /// Sets the slot's selected overlay, then forwards a click so the slot also stops showing
        /// itself as new.
        /// </summary>
        public void MarkItemSelected(bool selected)
        {
            _itemWidget.Selected = selected;
            _itemWidget.HandleOnClicked();
        }

        /// <summary>
        /// The frame is shown only when the display options allow it, but the inner slot is marked
        /// selected regardless. MarkUnselected hides both without that check.
        /// </summary>
        public void MarkSelected()
        {
            if (!_displayOptions.HideSelectionFrame)
            {
                BackgroundSelected.gameObject.SetActive(true);
            }
            MarkItemSelected(true);
        }

        public void MarkUnselected()
        {
            BackgroundSelected.gameObject.SetActive(false);
            MarkItemSelected(false);
        }

        /// <summary>
        /// Observer entry for clicks. The widget argument is ignored, and OnSelect receives this
        /// cell, as with OnSelectClick.
        /// </summary>
        public void HandleOnClicked(ItemEquipWidget widget)
        {
            if (_onSelect != null)
            {
                _onSelect(this);
            }
        }

        /// <summary>
        /// Disposes the inner slot, whose Dispose also unsubscribes it from the item's upgrade
        /// events.
        /// </summary>
        public void Clear()
        {
            _itemWidget.Dispose();
        }
    }
}
