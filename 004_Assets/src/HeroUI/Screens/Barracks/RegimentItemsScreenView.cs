/*
 * Manages three item-slot widgets, for weapon, armor and banner, each placed under its own
 * inspector transform and stored in a map keyed by slot. Init builds that map, and every other
 * method needs it. Clicks come back through the observer callback; they update the single selected
 * slot and are reported as the slot key. The show and animate calls find a widget by the slot of
 * the item passed in.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
  public class RegimentItemsScreenView : MonoBehaviour, IWidgetClickObserver<ItemSlotWidget>
  {
    public Transform Weapon;
    public Transform Armor;
    public Transform Banner;

    public Action<Slot> onSlotClicked;
    Dictionary<Slot, ItemSlotWidget> _itemSlots;

    /// <summary>
    /// At most one slot widget carries the selected state; this is the one, or null.
    /// </summary>
    ItemSlotWidget _selectedSlot;

    public void Init(IUnityResourceInstantiator uiFactory)
    {
      _itemSlots = new Dictionary<Slot, ItemSlotWidget>
      {
        { Slot.Weapon, CreateItemWidget(uiFactory, Weapon) },
        { Slot.Armor, CreateItemWidget(uiFactory, Armor) },
        { Slot.Banner, CreateItemWidget(uiFactory, Banner) },
      };
    }

    ItemSlotWidget CreateItemWidget(IUnityResourceInstantiator uiFactory, Transform parent)
    {
      ItemSlotWidget item = uiFactory.GetInstance<ItemSlotWidget>();
      item.transform.SetParent(parent);
      item.transform.localPosition = Vector3.zero;

      // disable the UISprite in the parent - use this for placing the widget and then disable it
      // while still keeping the placement.
      UISprite sprite = parent.GetComponent<UISprite>();
      if (sprite != null)
      {
        sprite.enabled = false;
      }

      item.RegisterClickObserver(this);

      return item;
    }

    /// <summary>
    /// Clears the flag on all three widgets, not only the one tracked, so no widget is left marked.
    /// </summary>
    public void ClearSelection()
    {
      foreach (var itemSlot in _itemSlots.Values)
      {
        itemSlot.Selected = false;
      }
      _selectedSlot = null;
    }

    /// <summary>
    /// Passing null just deselects the current slot; passing the already-selected widget changes
    /// nothing.
    /// </summary>
    void SetSelected(ItemSlotWidget newSel)
    {
      if (_selectedSlot != newSel)
      {
        if (_selectedSlot != null)
        {
          _selectedSlot.Selected = false;
        }
        _selectedSlot = newSel;
        if (_selectedSlot != null)
        {
          _selectedSlot.Selected = true;
        }
      }
    }

    /// <summary>
    /// Uses the dictionary indexer, so a slot that has no entry throws KeyNotFoundException.
    /// </summary>
    public void SetSelected(Slot slot)
    {
      var itemSlot = _itemSlots[slot];
      SetSelected(itemSlot);
    }

    public void HandleOnClicked(ItemSlotWidget widget)
    {
      SetSelected(widget);

      if (onSlotClicked != null)
      {
        // Looks up the slot key by widget value; a widget that is not in the map would give the
        // default Slot value.
        onSlotClicked(_itemSlots.FirstOrDefault(x => x.Value == widget).Key);
      }
    }

    public void EquipItem(IItemPresenter item)
    {
      // No ContainsKey check here, unlike ShowAnimationForItem, so the item's slot must exist in
      // the map.
      _itemSlots[item.Slots.Slot].Animate();
    }

    public void ShowItem(
      IItemPresenter item, IRegimentPresenter regiment, ItemDisplayOptions options)
    {
      Slot slot = item.Slots.Slot;
      if (_itemSlots.ContainsKey(slot) && _itemSlots[slot] != null)
      {
        // For a locked regiment, the slot is drawn empty with its improvement hidden, even though
        // an item is passed in.
        if (regiment.State == RegimentState.Locked)
        {
          options.KeepImprovementHidden = true;
          _itemSlots[slot].ShowEmpty(slot, regiment, options);
        }
        else
        {
          _itemSlots[slot].ShowItemSlot(
            item, regiment, options);
        }
      }
      else
      {
        DebugLog.Warning(
          "Trying to show an unspecified item slot. Assign a item slot widget. Slot: {0}", slot);
      }
    }

    public void ShowEmpty(
      Slot slot,
      IRegimentPresenter regiment,
      ItemDisplayOptions options)
    {
      _itemSlots[slot].ShowEmpty(slot, regiment, options);
    }

    public void HideItems()
    {
      foreach (var itemSlot in _itemSlots.Values)
      {
        itemSlot.HideItem();
      }
    }

    /// <summary>
    /// Items whose slot has no widget are silently ignored.
    /// </summary>
    public void ShowAnimationForItem(IItemPresenter item)
    {
      if (_itemSlots.ContainsKey(item.Slots.Slot))
      {
        _itemSlots[item.Slots.Slot].Animate();
      }
    }
  }
}
