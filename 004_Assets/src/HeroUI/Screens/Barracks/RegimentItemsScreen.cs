/*
 * Shows the items a regiment has in exactly three slots (armor, banner, weapon) and reports slot
 * clicks. LoadItems first resets those three slots to empty in both the view and _itemSlots, then
 * fills in each item the regiment has. OnSlotClicked and SetSelected read _itemSlots, so they
 * reflect the last LoadItems call.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI.Widgets;

namespace HeroUI.Screens.Barracks
{
	public class RegimentItemsScreen
	{		
		private RegimentItemsScreenView _view;
		private IViewPresenter _presenter;

		/// <summary>
		/// Filled by LoadItems, where each slot maps to its item or null.
		/// </summary>
		private Dictionary<Slot, IItemPresenter> _itemSlots;
		/// <summary>
		/// The fixed slots that FlushItemSlots resets to empty.
		/// </summary>
		private List<Slot> _slots;

		public Action<ISlotPresenter, IItemPresenter> OnItemClicked;

		public RegimentItemsScreen(IViewPresenter presenter, RegimentItemsScreenView view, IUnityResourceInstantiator uiFactory)
		{
			_view = view;
			_presenter = presenter;

			_view.Init(uiFactory);

			_itemSlots = new Dictionary<Slot, IItemPresenter>();

			_slots = new List<Slot>();
			_slots.Add (Slot.Armor);
			_slots.Add (Slot.Banner);
			_slots.Add (Slot.Weapon);

			_view.onSlotClicked += OnSlotClicked;
		}

		/// <summary>
		/// Only slots present as keys in _itemSlots can be selected, so before LoadItems nothing is
		/// selected; after it, the three slots and any item slots qualify.
		/// </summary>
		public void SetSelected(ISlotPresenter slot)
		{
			ClearSelection ();

			foreach (Slot type in _itemSlots.Keys)
			{
				if (type == slot.Slot)
				{
					_view.SetSelected (type);
				}
			}
		}

		public void ClearSelection()
		{
			if (_view != null)
			{
				_view.ClearSelection ();
			}
		}
			
		private void OnSlotClicked(Slot slot)
		{
			if (OnItemClicked != null)
			{
				IItemPresenter item = null;

				// An empty slot reports a null item, both for a flushed slot (null value) and for
				// a slot never loaded.
				if (_itemSlots.ContainsKey (slot))
				{
					item =  _itemSlots [slot];
				}

				OnItemClicked (new SlotPresenter(slot) ,item);
			}
		}

		public void EquipItem(IItemPresenter item)
		{
			_view.EquipItem (item);
		}

		public void LoadItems(IRegimentPresenter regiment, ItemDisplayOptions options = default(ItemDisplayOptions))
		{
			IEnumerable<IItemPresenter> items = regiment.Items;

			FlushItemSlots (regiment, options);

			_view.HideItems ();

			// If two items share a slot, the later one overwrites the earlier in _itemSlots.
			foreach (IItemPresenter item in items)
			{
				_view.ShowItem (item, regiment, options);
				_itemSlots [item.Slots.Slot] = item;
			}
		}

		private void FlushItemSlots(IRegimentPresenter regiment, ItemDisplayOptions options)
		{
			foreach (Slot slot in _slots.ToList())
			{
				_itemSlots [slot] = null;
				_view.ShowEmpty (slot, regiment, options);
			}
		}

		public void ShowAnimationForItem(IItemPresenter itemPresenter)
		{
			_view.ShowAnimationForItem(itemPresenter);
		}
	}
}
