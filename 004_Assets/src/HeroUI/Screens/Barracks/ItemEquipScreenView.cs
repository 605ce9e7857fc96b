/*
 * Drives the item-equip panel: one widget shows the item equipped in the selected slot, and a
 * scrolling table lists the unequipped items. Init must run before anything else, because it
 * stores the instantiator, network status and view presenter that every widget creation uses.
 * ShowUnequippedItems stores an item array that the table-source overrides at the end read to
 * count, size and fill rows. A single selected item is tracked across the equipped widget and the
 * table cells by comparing item Ids. Select, equip, forge and sell events from any widget are
 * forwarded to the Action properties the controller assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
  public class ItemEquipScreenView : AUITableViewCellSource
  {
    public Transform EquippedItem;

    public UILabel NoItemEquippedLabel;

    public UIScrollTableView ScrollView;
    /// <summary>
    /// Loaded in Init only so GetHeightForCellAtIndex can read its height; cells are created
    /// through the instantiator.
    /// </summary>
    ItemEquipWidget _itemEquipCellPrefab;

    ItemEquipWidget _equippedItem;

    IUnityResourceInstantiator _instantiator;
    Action<IItemPresenter> _onSelect;
    Action<IItemPresenter> _onEquip;
    Action<IItemPresenter> _onForge;
    Action<IItemPresenter> _onSell;
    Action _onClose;

    /// <summary>
    /// The one item currently marked selected, either a table row or the equipped item; null when
    /// nothing is selected.
    /// </summary>
    IItemPresenter _selectedItemPresenter;

    IViewPresenter _viewPresenter;

    public Action OnClose
    {
      get { return _onClose; }
      set { _onClose = value; }
    }

    public Action<IItemPresenter> OnSelect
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

    /// <summary>
    /// Rows of the table, indexed the same way as the cells; null after FlushUnequippedItems, which
    /// makes GetNumCells report 0.
    /// </summary>
    IItemPresenter[] _items;
    int _regimentCurrentStarLevel;
    bool _regimentIslocked;
    INetworkStatusPresenter _networkStatus;

    public void Init(IUnityResourceInstantiator instantiator, INetworkStatusPresenter networkStatus, IViewPresenter viewPresenter)
    {
      _instantiator = instantiator;
      _networkStatus = networkStatus;
      _viewPresenter = viewPresenter;
      // Assignments come before CreateEquippedItemWidget because widget creation reads the
      // instantiator, network status and view presenter.
      _itemEquipCellPrefab = ResourcesManager.Instance.Load<ItemEquipWidget>(LoadingConstants.ITEM_EQUIP_WIDGET);
      CreateEquippedItemWidget();
    }

    void CreateEquippedItemWidget()
    {
      // Without an EquippedItem anchor, no equipped widget is built and _equippedItem stays null.
      if (EquippedItem == null)
      {
        return;
      }

      _equippedItem = CreateItemEquipWidget(_networkStatus, EquippedItem, new ItemEquipWidgetDisplayOptions
      {
        HideSelectionFrame = true
      });
    }

    /// <summary>
    /// The default options value is written with new(), which C# allows only for a struct type.
    /// </summary>
    private ItemEquipWidget CreateItemEquipWidget(
      INetworkStatusPresenter networkStatus,
      Transform parent = null,
      ItemEquipWidgetDisplayOptions displayOptions = new ItemEquipWidgetDisplayOptions())
    {
      var item = _instantiator.GetInstance<ItemEquipWidget>();
      // Each widget is told whether the Forge feature is unlocked at the moment it is created, so
      // unlocking Forge later does not change widgets that already exist.
      item.IsForgeFeatureEnabled = _viewPresenter.IsFeatureUnlocked(FeatureType.Forge);

      if (parent != null)
      {
        item.transform.SetParent(parent);
        item.transform.localPosition = Vector3.zero;

        // disable the UISprite in the parent - use this for placing the widget and then disable it
        // while still keeping the placement.
        UISprite sprite = parent.GetComponent<UISprite>();
        if (sprite != null)
        {
          sprite.enabled = false;
        }
      }

      // Init runs after parenting, so the widget is already placed under its anchor when it
      // starts.
      item.Init(_instantiator, networkStatus, displayOptions);
      return item;
    }

    public void Reentry()
    {
      if (ScrollView != null)
      {
        ScrollView.gameObject.SetActive(true);
      }
    }

    public void Show()
    {
      gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the handlers that ShowEquippedItem adds. ShowEquippedItem adds them again on each
    /// call, so this has to run between calls to keep each handler subscribed once.
    /// </summary>
    public void ClearItemsAndUnhook()
    {
      if (_equippedItem != null)
      {
        _equippedItem.OnSelect -= OnSelectItem;
        _equippedItem.OnEquip -= OnEquipItem;
        _equippedItem.OnForge -= OnForgeItem;
        _equippedItem.OnSell -= OnSellItem;
      }

      FlushUnequippedItems();
    }

    public void Hide()
    {
      ClearItemsAndUnhook();
      gameObject.SetActive(false);
    }

    /// <summary>
    /// If there is no equipped widget, nothing happens.
    /// </summary>
    public void ShowEquippedItem(IItemPresenter item, bool isLocked, int regimentStarLevel)
    {
      if (_equippedItem != null)
      {
        _equippedItem.ShowEquippedItem(item, regimentStarLevel);

        // A locked regiment's equipped item is shown but not marked selected.
        if (!isLocked)
        {
          _equippedItem.MarkItemSelected(true);
        }

        // These handlers must be in place before OnSelectItem below, which notifies the OnSelect
        // listener with this item.
        HookEvents(_equippedItem);

        //We also need to make it selected so the sell button icon is set.
        OnSelectItem(_equippedItem);

        _equippedItem.gameObject.SetActive(true);
        NoItemEquippedLabel.gameObject.SetActive(false);
      }
    }

    private void HookEvents(ItemEquipWidget widget)
    {
      widget.OnSelect += OnSelectItem;
      widget.OnEquip += OnEquipItem;
      widget.OnForge += OnForgeItem;
      widget.OnSell += OnSellItem;
    }

    /// <summary>
    /// The label's localization key includes slot.Slot formatted as text, and the key differs
    /// depending on whether any equippable items exist for that slot.
    /// </summary>
    public void ShowEmptySlot(ISlotPresenter slot, bool hasEquippableItems)
    {
      _equippedItem.gameObject.SetActive(false);
      NoItemEquippedLabel.gameObject.SetActive(true);
      if (!hasEquippableItems)
      {
        NoItemEquippedLabel.text =
          LocalizationManager.GetLocalizedString(String.Format("ItemSlot_{0}_Empty_Description", slot.Slot));
      }
      else
      {
        NoItemEquippedLabel.text =
          LocalizationManager.GetLocalizedString(
            String.Format("ItemSlot_{0}_Empty_With_Equippable_Description", slot.Slot));
      }
    }

    /// <summary>
    /// Copies the items into an array and records the regiment's star level and lock state, which
    /// every row uses when it is filled in; the reload and scroll-to-top then show the new list
    /// from its start.
    /// </summary>
    public void ShowUnequippedItems(IEnumerable<IItemPresenter> items, IRegimentPresenter regiment)
    {
      _items = items.ToArray();

      _regimentCurrentStarLevel = regiment.StarLevel;
      _regimentIslocked = regiment.State == RegimentState.Locked;

      ScrollView.Reload(false);
      ScrollView.ScrollToTop(false);
    }

    /// <summary>
    /// Clears the equipped widget's mark and any earlier selection, marks the row for this item,
    /// scrolls to its index, then notifies OnSelect.
    /// </summary>
    public void SelectUnequippedItem(IItemPresenter _item)
    {
      _equippedItem.MarkUnselected();
      ClearSelection(_item);
      MarkSelected(_item);
      ScrollView.ScrollToIndex(cellIndexForItem(_item), true);

      _onSelect(_item);
    }

    void FlushUnequippedItems()
    {
      _items = null;
    }

    public void OnCloseClick()
    {
      if (_onClose != null)
      {
        _onClose();
      }
    }

    /// <summary>
    /// Linear search that matches by Id, not by reference, and skips null entries; returns -1 when
    /// there is no array or no match.
    /// </summary>
    int cellIndexForItem(IItemPresenter _item)
    {
      if (_items != null)
      {
        for (int i = 0; i < _items.Count(); i++)
        {
          if (_items[i] != null && _items[i].Id == _item.Id)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Does nothing if the current selection is the item passed in, so reselecting the same item
    /// keeps its mark. Otherwise it unmarks the visible row for the current selection; if no row
    /// cell comes back, it unmarks the equipped widget when the Ids match.
    /// </summary>
    public void ClearSelection(IItemPresenter selected = null)
    {
      if (_selectedItemPresenter != null && _selectedItemPresenter != selected)
      {
        var item = ScrollView.GetCellAtIndex(cellIndexForItem(_selectedItemPresenter)) as ItemEquipWidget;
        if (item != null)
        {
          item.MarkUnselected();
        }
        else if (_equippedItem.Item != null && _selectedItemPresenter.Id == _equippedItem.Item.Id)
        {
          _equippedItem.MarkUnselected();
        }

        _selectedItemPresenter = null;
      }
    }

    /// <summary>
    /// Example: with item A selected, selecting B first calls ClearSelection(B), which unmarks A's
    /// row. It then marks B's row, or the equipped widget if B is the equipped item, and records B.
    /// Selecting A again while A is selected changes nothing.
    /// </summary>
    public void MarkSelected(IItemPresenter selected = null)
    {
      if (_selectedItemPresenter != selected)
      {
        ClearSelection(selected);
        var item = ScrollView.GetCellAtIndex(cellIndexForItem(selected)) as ItemEquipWidget;
        if (item != null)
        {
          item.MarkSelected();
        }
        else if (_equippedItem.Item != null && selected.Id == _equippedItem.Item.Id)
        {
          _equippedItem.MarkSelected();
        }
        _selectedItemPresenter = selected;
      }
    }

    /// <summary>
    /// After MarkSelected, _selectedItemPresenter is the widget's item, so that item is what gets
    /// forwarded.
    /// </summary>
    public void OnSelectItem(ItemEquipWidget widget)
    {
      MarkSelected(widget.Item);

      if (_onSelect != null)
      {
        _onSelect(_selectedItemPresenter);
      }
    }

    public void OnEquipItem(IItemPresenter item)
    {
      if (_onEquip != null)
      {
        _onEquip(item);
      }
    }

    public void OnForgeItem(IItemPresenter item)
    {
      if (_onForge != null)
      {
        _onForge(item);
      }
    }

    public void OnSellItem(IItemPresenter item)
    {
      if (_onSell != null)
      {
        _onSell(item);
      }
    }

    #region UITableViewCell implementation

    public override int GetNumCells()
    {
      if (_items != null)
      {
        return _items.Count();
      }
      return 0;
    }

    /// <summary>
    /// Every row has the same height as the prefab's widget.
    /// </summary>
    public override float GetHeightForCellAtIndex(int index)
    {
      return _itemEquipCellPrefab.Widget.height;
    }

    /// <summary>
    /// Recycles a dequeued cell when the scroll view has one. A new cell gets its handlers only
    /// when it is created; a recycled cell is the same object and still has them, so hooking again
    /// would fire each event twice.
    /// </summary>
    public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
    {
      var cell = ScrollView.DequeueCellWithReuseIdentifier(ItemEquipWidget.ClassReuseIdentifier) as ItemEquipWidget;

      if (cell == null)
      {
        cell = CreateItemEquipWidget(_networkStatus);
        HookEvents(cell);
      }

      // Indexes past the array leave the cell as it was.
      if (_items != null && index < _items.Count())
      {
        cell.ShowItem(_items[index], _regimentIslocked, _regimentCurrentStarLevel);

        // A recycled cell may last have shown a different item, so its selection mark is always
        // set again here from the tracked selection's Id.
        if (_selectedItemPresenter != null && cell.Item.Id == _selectedItemPresenter.Id)
        {
          cell.MarkSelected();
        }
        else
        {
          cell.MarkUnselected();
        }
      }

      return cell;
    }

    #endregion
  }
}
