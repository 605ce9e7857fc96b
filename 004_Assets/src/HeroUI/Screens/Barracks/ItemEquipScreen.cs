/*
 * Runs the barracks panel where a regiment's item for one slot is chosen, equipped or sent to the
 * forge. A state machine calls one of three OnEntryWithArguments overloads, and each goes through
 * OnEntry so the view exists and is visible before it is filled. The overloads store the regiment,
 * the slot and the selection callback in fields. Later view events (equip, forge, close, select)
 * read those fields, so they act on whatever the latest entry stored. The slot is kept between
 * entries, so the regiment-only overload reopens the last slot used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.Barracks
{
	public class ItemEquipScreen : IUIStateHandler<IRegimentPresenter, ISlotPresenter, Action<IItemPresenter>>,
									IUIStateHandler<IRegimentPresenter, Action<IItemPresenter>>,
									IUIStateHandler<IRegimentPresenter, IItemPresenter, Action<IItemPresenter>>
	{
		private ItemEquipScreenView _view;
		private IUIExecutor _executor;
		private IViewPresenter _viewPresenter;
		private IActionPresenter _actionPresenter;
		private IUnityResourceInstantiator _resourceInstantiator;

		/// <summary>
		/// Starts as Undefined and is only overwritten by the item and slot overloads, so the
		/// regiment-only overload reuses the slot from the previous entry.
		/// </summary>
		private Slot _lastSlot = Slot.Undefined;
		private IRegimentPresenter _regiment = null;
		private IItemPresenter _item = null;
		/// <summary>
		/// Set only when an equipped item is found; OnForgeItem compares against it by Id.
		/// </summary>
		private IItemPresenter _equippedItem = null;
		private Action<IItemPresenter> _onItemSelected = null;

		public ItemEquipScreen (IViewPresenter presenter, IActionPresenter actionPresenter, IUIExecutor executor, IUnityResourceInstantiator uiFactory)
		{
			_executor = executor;
			_viewPresenter = presenter;
			_actionPresenter = actionPresenter;
			_resourceInstantiator = uiFactory;
		}

		/// <summary>
		/// Builds the panel once: it is instantiated under the UI root, kept inactive until
		/// ShowView, and its four events are hooked to this screen's handlers.
		/// </summary>
		private void CreateViewIfNull()
		{
			if(_view != null)
			{
				return;
			}

			GameObject equipUI = GameObject.Instantiate (ResourcesManager.Instance.Load (LoadingConstants.BARRACKS_UNITITEMS_PANEL)) as GameObject;

			equipUI.transform.SetParent (UiUtils.RootPanel.transform, false);
			equipUI.SetActive (false);

			_view = equipUI.GetComponent<ItemEquipScreenView> ();
			_view.Init (_resourceInstantiator, _viewPresenter.NetworkStatus, _viewPresenter);
			_view.OnEquip += OnEquipItem;
			_view.OnForge += OnForgeItem;
			_view.OnClose += OnClose;
			_view.OnSelect += OnSelect;
		}

		/// <summary>
		/// Detaches the four handlers hooked in CreateViewIfNull, so it needs the view to have been
		/// created.
		/// </summary>
		public void Destroy()
		{
			_view.OnEquip -= OnEquipItem;
			_view.OnForge -= OnForgeItem;
			_view.OnClose -= OnClose;
			_view.OnSelect -= OnSelect;
		}

		public void OnEntry ()
		{
			DebugLog.Info ("Entering the Item Equip Screen");
			CreateViewIfNull ();
			ShowView ();
		}

		/// <summary>
		/// _item is the regiment's item in the passed item's slot, not necessarily the passed item,
		/// which is only highlighted in the list.
		/// </summary>
		public void OnEntryWithArguments (IRegimentPresenter regiment, IItemPresenter item, Action<IItemPresenter> onItemSelected)
		{
			OnEntry ();

			_regiment = regiment;
			_onItemSelected = onItemSelected;
			_lastSlot = item.Slots.Slot;
			_item = regiment.Items.FirstOrDefault (i => i.Slots.Slot == _lastSlot);

			IEnumerable<IItemPresenter> equippableItems = _viewPresenter.GetItemsForRegimentOnSlot (regiment, _lastSlot);
			// The list is sorted and shown before the equipped-item or empty-slot state is drawn.
			equippableItems = SortUnequippedItems(equippableItems, regiment.StarLevel);

			ShowUnequippedItems(equippableItems);

			if (_item != null)
			{
				var isRegimentInPromotion = regiment.State == RegimentState.Locked;
				_equippedItem = _item;
				_view.ShowEquippedItem (_item, isRegimentInPromotion, regiment.StarLevel);
				_view.SelectUnequippedItem (item);
			}
			else
			{
				// Count() runs over the sorted sequence; empty means the empty slot is shown with
				// no equippable items.
				var hasUnequippedItems = equippableItems.Count () > 0;
				ShowEmptySlot (item.Slots, hasUnequippedItems);
			}
		}

		/// <summary>
		/// Unlike the item overload, it draws the equipped item or empty slot before filling the
		/// list, and reports the equipped item through OnSelect at once.
		/// </summary>
		public void OnEntryWithArguments (IRegimentPresenter regiment, ISlotPresenter slot, Action<IItemPresenter> onItemSelected)
		{
			DebugLog.Info ("Entering the ItemEquipScreen With 2 Arguments(regiment,item)");
			OnEntry ();

			_regiment = regiment;
			_onItemSelected = onItemSelected;
			_item = regiment.Items.FirstOrDefault (i => i.Slots.Slot == slot.Slot);
			_lastSlot = slot.Slot;

			IEnumerable<IItemPresenter> equippableItems = _viewPresenter.GetItemsForRegimentOnSlot (regiment, slot.Slot);
			// This ordering only feeds the Count() below; the list shown is re-sorted at 124.
			equippableItems = equippableItems.OrderBy(i => (i.GetRequiredStarLevel() > regiment.StarLevel) ? 1 : 0);

			if (_item != null)
			{
				var isRegimentInPromotion = regiment.State == RegimentState.Locked;
				_equippedItem = _item;
				_view.ShowEquippedItem (_item, isRegimentInPromotion, regiment.StarLevel);
				OnSelect (_item);
			}
			else
			{
				var hasUnequippedItems = equippableItems.Count () > 0;
				ShowEmptySlot (slot, hasUnequippedItems);
			}

			equippableItems = SortUnequippedItems(equippableItems, regiment.StarLevel);
			ShowUnequippedItems (equippableItems);
		}

		public void OnEntryWithArguments (IRegimentPresenter regiment, Action<IItemPresenter> onItemSelected)
		{
			DebugLog.Info ("Entering the ItemEquipScreen With 1 Argument (regiment).");
			// Wraps the remembered slot so the slot overload does the work. On first use this is
			// Slot.Undefined.
			OnEntryWithArguments (regiment, new SlotPresenter(_lastSlot), onItemSelected);
		}

		/// <summary>
		/// On reentry the panel stays up and only its item list is hidden and cleared, ready for
		/// the next OnEntryWithArguments to refill it.
		/// </summary>
		public void OnExit (bool IsReentry)
		{
			DebugLog.Info ("Exiting the ItemEquipScreen");
			if (IsReentry)
			{
				_view.ScrollView.gameObject.SetActive (false);
				_view.ClearItemsAndUnhook ();
			}
			else
			{
				HideView ();
			}
		}

		public bool CloseRequest ()
		{
			return true;
		}

		private void ShowEmptySlot (ISlotPresenter slot, bool hasEquippableItems)
		{
			_view.ShowEmptySlot (slot, hasEquippableItems);
		}

		private IEnumerable<IItemPresenter> SortUnequippedItems(IEnumerable<IItemPresenter> items, int regimentStarLevel)
		{
			// The final OrderBy is applied last, so it sets the outer order: items whose required
			// star level is at or below the regiment's get key 0 and come before those above it.
			// For example, with a regiment at star 2, an item needing star 3 sorts after one
			// needing star 1.
			return items.OrderByDescending (i => i.Level).OrderByDescending (i => i.RarityLevel)
						.OrderBy(i => (i.GetRequiredStarLevel() > regimentStarLevel) ? 1 : 0);
		}

		private void ShowUnequippedItems (IEnumerable<IItemPresenter> items)
		{
			_view.ShowUnequippedItems (items, _regiment);
		}
			
		private void ShowView ()
		{
			_view.Show ();
			_view.Reentry ();
		}

		private void HideView ()
		{
			_view.Hide ();
		}
			
		public void OnClose ()
		{
			_executor.BackToBarracks (false);
		}

		public void OnEquipItem (IItemPresenter item)
		{
			// The stats are taken before EquipItem so they describe the regiment as it was, and
			// BackToBarracksAfterEquip receives them next to the new item.
			IStatsPresenter oldStats = _regiment.CompareStatsWithItem (item);
			_actionPresenter.EquipItem (_regiment, item);
			_executor.BackToBarracksAfterEquip (_regiment, item, oldStats);
		}

		public void OnForgeItem (IItemPresenter item)
		{
			// Opening the forge with the unit too happens only when the item is the one found
			// equipped at entry, matched by Id.
			if (_equippedItem != null && _equippedItem.Id == item.Id)
			{
				_executor.OpenForgeUnitsWithUnitAndItem (_regiment, item);
			}
			else
			{
				_executor.OpenForgeUnitsWithItem (item);
			}
		}

		public void OnSelect (IItemPresenter item)
		{
			if (_onItemSelected != null)
			{
				_onItemSelected (item);
			}
		}

		public void Dispose()
		{
		}
	}
}
