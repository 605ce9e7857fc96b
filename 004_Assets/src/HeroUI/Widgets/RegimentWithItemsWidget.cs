/*
 * Table cell that shows one regiment's portrait next to its item slots and reports item taps with
 * the regiment and slot attached. Load creates the portrait widget and a RegimentItemsScreen
 * controller once, then rebinds both to the given regiment on every call. Item clicks travel from
 * that controller's OnItemClicked event to OnSelectItemClick and then to the SelectItem callback,
 * and OnDestroy removes the subscription. SetSelection and ShowAnimationForItem need Load to have
 * run first; ClearSelection does not.
 */
using System;

namespace HeroUI.Widgets
{
    using HeroUI.Presenter;
    using HeroUI.Presenter.Objects;
    using HeroUI.Screens.Barracks;
    using UnityEngine;

    public class RegimentWithItemsWidget : UIWidget<RegimentWithItemsWidget>, IUITableViewCell
    {
        public static readonly string ClassReuseIdentifier = "RegimentWithItemsTableCell";
        public string                  ReuseIdentifier         { get { return ClassReuseIdentifier;} }
        public global::UIWidget                     Widget                  { get { return gameObject.GetComponent<global::UIWidget>(); } }

        public Transform                Portrait;
        public RegimentItemsScreenView  RegimentItems;

        private RegimentPortraitWidget             _portrait;
        private RegimentItemsScreen                _items;
        private IRegimentPresenter                  _regiment;
        private Action<RegimentWithItemsWidget, IRegimentPresenter, IItemPresenter, ISlotPresenter>      _onItemSelected;

        public Action<RegimentWithItemsWidget, IRegimentPresenter, IItemPresenter, ISlotPresenter> SelectItem
        {
            get { return _onItemSelected; }
            set { _onItemSelected = value; }
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();

            if (_items != null)
            {
                // Unsubscribing stops the items controller from calling back into a destroyed
                // cell.
                _items.OnItemClicked -= OnSelectItemClick;
            }
        }

        public void Load(IRegimentPresenter regiment, IViewPresenter presenter, IUnityResourceInstantiator instantiator, bool keepImprovementHidden = false)
        {
            // Created once per cell, so the event handler is attached only once even when the cell
            // is reused for another regiment.
            if(_items == null)
            {
                _items = new RegimentItemsScreen(presenter, RegimentItems, instantiator);
                _items.OnItemClicked += OnSelectItemClick;
            }

            if(_portrait == null)
            {
                _portrait = instantiator.GetInstance<RegimentPortraitWidget>(Portrait);

                var uiSprite = Portrait.GetComponent<UISprite>();
                if(uiSprite != null)
                {
                    uiSprite.enabled = false;
                }
            }

            // Stored so that later item clicks report the regiment currently shown.
            _regiment = regiment;

            // keepImprovementHidden goes into both the portrait options and the item options, so
            // the two parts agree.
            RegimentDisplayOptions options = new RegimentDisplayOptions
            {
                DisableCollider = true,
                KeepImprovementHidden = keepImprovementHidden,
            };

            ItemDisplayOptions itemOptions = new ItemDisplayOptions
            {
                ReactToFusion = true,
                KeepImprovementHidden = keepImprovementHidden,
                NewItem = ItemDisplayOptions.NewItemEffect.ShineLoop,
            };

            _portrait.Show(regiment, options, false);

            // Show items
            _items.LoadItems(regiment, itemOptions);
        }

        public void ClearSelection()
        {
            if(_items != null)
            {
                _items.ClearSelection();
            }
        }

        public void SetSelection(ISlotPresenter slot)
        {
            _items.SetSelected(slot);
        }

        public void ShowAnimationForItem(IItemPresenter itemPresenter)
        {
            _items.ShowAnimationForItem(itemPresenter);
        }

        public void OnSelectItemClick(ISlotPresenter slot, IItemPresenter item)
        {
            if(_onItemSelected != null)
            {
                // Passes this cell along so the receiver can tell which row was tapped.
                _onItemSelected(this, _regiment, item, slot);
            }
        }
    }
}
