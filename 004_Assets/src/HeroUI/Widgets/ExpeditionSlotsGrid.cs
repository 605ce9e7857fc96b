/*
 * Builds and maintains a grid of expedition slot widgets from slot presenters. A tap on a slot
 * either starts buying a locked slot or starts picking a regiment for an unlocked one. Init
 * rebuilds the grid from scratch, while UpdateSlots matches existing widgets by slot Id and
 * refreshes, removes or adds widgets as needed. After each change the widgets are sorted so
 * unlocked slots come first, then by config index, and the grid is repositioned. Picked regiments
 * are stored on the slot widgets, and the pick popup leaves out regiments already chosen.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.BrigandIsland.Widgets;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ExpeditionsSlotsGrid : HeroUIWidget
    {
        /// <summary>
        /// Raised with the tapped slot when it is locked but can be unlocked. The grid makes no
        /// change of its own.
        /// </summary>
        public Action<IExpeditionSlotPresenter> OnBuySlot { get; set; }
        /// <summary>
        /// Receives the slot's ConfigIndex, not its Id, together with the regiment placed there.
        /// </summary>
        public Action<int, IRegimentPresenter> OnRegimentPutIntoSlot { get; set; }

        public UIGrid Grid;
        private ScreenServices _services;
        /// <summary>
        /// Kept in display order by SortSlotWidgets. Lookups by Id search this list linearly.
        /// </summary>
        private List<ExpeditionSlotWidget> _slotWidgets = new List<ExpeditionSlotWidget>();
        private List<IExpeditionSlotPresenter> _slots;
        private PickRegimentPopup _pickPopup;

        public void Init(ScreenServices services, List<IExpeditionSlotPresenter> slots)
        {
            _services = services;
            _slots = slots;

            InitSlotWidgets();
        }

        private void CreateSlotWidget(IExpeditionSlotPresenter slot)
        {
            var slotWidget = _services.WidgetFactory.CreateSlotWidget(slot, HandleOnTappedSlot);
            Grid.AddChild(slotWidget.gameObject.transform);
            slotWidget.transform.localScale = new Vector3(1f, 1f, 1f);
            _slotWidgets.Add(slotWidget);
        }

        private void InitSlotWidgets()
        {
            // Clear destroys every grid child, not only slot widgets, and empties the list before
            // the rebuild.
            Clear();

            foreach (var slot in _slots)
            {
                CreateSlotWidget(slot);
            }

            SortSlotWidgets();

            Grid.Reposition();
        }

        private void SortSlotWidgets()
        {
            // A locked-versus-unlocked pair is decided first; all other pairs are ordered by
            // ascending ConfigIndex. Example: an unlocked slot with index 3 sorts before a locked
            // slot with index 0, and unlocked slots with indices 2 and 5 compare as -3, so slot 2
            // comes first.
            _slotWidgets.Sort((x,y) => x.Slot.State == ExpeditonSlotState.Locked && y.Slot.State == ExpeditonSlotState.Unlocked
            ? 1
            : x.Slot.State == ExpeditonSlotState.Unlocked && y.Slot.State == ExpeditonSlotState.Locked
            ? -1
            : x.Slot.ConfigIndex - y.Slot.ConfigIndex);
            // Sibling indices are rewritten so the transform order matches the sorted list before
            // Reposition runs.
            for (var i = 0; i < _slotWidgets.Count; i++)
            {
                var slotWidget = _slotWidgets[i];
                slotWidget.transform.SetSiblingIndex(i);
            }
        }

        public void UpdateSlots(List<IExpeditionSlotPresenter> slots)
        {
            _slots = slots;

            // Widgets whose slot Id is gone are destroyed here, but they leave the list only in
            // the RemoveAll after the loop, because the list cannot change while it is being
            // enumerated.
            foreach (var widget in _slotWidgets)
            {
                var data = slots.Find(slot => slot.Id == widget.Slot.Id);
                if (data != null)
                {
                    widget.Show(_services, data);
                }
                else
                {
                    Grid.RemoveChild(widget.transform);
                    NGUITools.Destroy(widget.gameObject);
                }
            }
            _slotWidgets.RemoveAll(w => slots.Find(slot => slot.Id.Equals(w.Slot.Id)) == null);

            // A slot with no matching widget is new and gets a widget. CreateSlotWidget appends
            // it, and the sort below moves it into place.
            foreach (var slot in slots)
            {
                if (_slotWidgets.Find(w => w.Slot.Id == slot.Id) == null)
                {
                    CreateSlotWidget(slot);
                }
            }

            SortSlotWidgets();

            Grid.Reposition();
        }

        public void ClearAllSelectedRegiments()
        {
            
        }

        public void PutRegimentInSlot(IExpeditionSlotPresenter slot, IRegimentPresenter regiment)
        {
            // OnRegimentPutIntoSlot still fires when no widget matches. A null regiment hides the
            // widget's portrait.
            var slotWidget = _slotWidgets.Find(w => w.Slot.Id == slot.Id);
            if (slotWidget != null)
            {
                slotWidget.SelectRegiment(regiment);
            }
            
            if (OnRegimentPutIntoSlot != null)
            {
                OnRegimentPutIntoSlot.Invoke(slot.ConfigIndex, regiment);
            }
        }
        
        public void ShowAllSlots()
        {
            foreach (var slot in _slotWidgets)
            {
                slot.gameObject.SetActive(true);
            }
            Grid.Reposition();
        }

        public void ShowOnExpedition()
        {
            // Each regiment on expedition fills the first empty unlocked widget in sorted order.
            // Regiments beyond the number of free slots get no widget.
            foreach (var regiment in _services.ViewPresenter.GetExpeditions().RegimentsOnExpedition)
            {
                var slotWidget = _slotWidgets.Find(w=> w.Regiment == null && w.Slot.State == ExpeditonSlotState.Unlocked);
                
                if (slotWidget != null)
                {
                    slotWidget.SelectRegiment(regiment);
                }
            }

            // Only slots that hold a regiment stay visible. ShowAllSlots makes them all visible
            // again.
            foreach (var slot in _slotWidgets)
            {
                if (slot.Regiment == null)
                {
                    slot.gameObject.SetActive(false);
                }
            }
            Grid.Reposition();
        }

        public List<IRegimentPresenter> GetSelectedRegiments()
        {
            var selectedRegiments = new List<IRegimentPresenter>();
            foreach (var widget in _slotWidgets)
            {
                if (widget.Regiment != null)
                {
                    selectedRegiments.Add(widget.Regiment);
                }
            }
            return selectedRegiments;
        }

        public void Clear()
        {
            foreach (var child in Grid.GetChildList())
            {
                Grid.RemoveChild(child);
                NGUITools.Destroy(child.gameObject);
            }

            if (_slotWidgets != null)
            {
                _slotWidgets.Clear();
            }
        }

        private void PickRegiment(IExpeditionSlotPresenter slot)
        {
            // Picking is blocked while an expedition is running.
            if (_services.ViewPresenter.GetExpeditions().RunningExpedition != null)
            {
                return;
            }

            // Candidates are unlocked regiments that are not recovering and are not already placed
            // in a slot. GetSelectedRegiments is rebuilt once for each candidate.
            var listnewRegiments = _services.ViewPresenter.GetUnlockedPlayerRegiments()
                .Where(reg =>
                    !reg.IsRecovering
                    && GetSelectedRegiments().Find((IRegimentPresenter r) => r.Id == reg.Id) == null)
                .Select(r => r.Id);
            // The callback places the regiment and drops the popup reference, so Hide only closes
            // a popup that is still waiting for a choice.
            _pickPopup = ScreenServices.Instance.PopupFactory.ShowPickRegimentsPopup(listnewRegiments,
                regiment =>
                    {
                    PutRegimentInSlot(slot, regiment);
                    _pickPopup = null;
                }, new RegimentDisplayOptions()
            );
        }

        public void Hide()
        {
            if (_pickPopup != null && _pickPopup.IsShown)
            {
                _pickPopup.Close();

            }
        }

        private void HandleOnTappedSlot(IExpeditionSlotPresenter slot)
        {
            // Taps on locked slots that cannot be unlocked are ignored.
            if (slot.State == ExpeditonSlotState.Locked && slot.CanUnlock)
            {
                if (OnBuySlot != null)
                {
                    OnBuySlot.Invoke(slot);
                }
            }
            else if (slot.State == ExpeditonSlotState.Unlocked)
            {
                PickRegiment(slot);
            }
        }
    }
}
