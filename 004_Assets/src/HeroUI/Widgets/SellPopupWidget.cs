/*
 * Runs a sell confirmation popup for an item or an upgrade, with an optional quantity selector.
 * Both public Show overloads set the owned-amount label and enable the more/less hold buttons only
 * when more than one is owned. They also wrap the typed confirm callback so that it writes the
 * chosen quantity into SellAmount before calling it. The private Show fills the labels and stores
 * the callbacks. The quantity lives in _currentQuantity, is clamped on each change and is pushed
 * to the content widget placed by ReparentWidgetIntoPopup; without that widget the quantity stays
 * at 1.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class SellPopupWidget : HeroUIWidget
    {
        public UILabel Title;
        public UILabel Description;
        public UILabel ConfirmButtonLabel;
        public UILabel ItemUpgradeNameLabel;
        public Transform WidgetPosition;
        public UIButton ConfirmButton;
        
        public HoldableButton SellMore;
        public HoldableButton SellLess;

        public UILabel MaxAmountLabel;

        public UIButton CancelButton;
        private Action _onConfirm;
        private Action _onClose;
        private SellObjectPopupContentWidget _objectWidget;
        
        /// <summary>
        /// Largest selectable quantity, taken from the owned amount when grouping.
        /// </summary>
        int _max;
        /// <summary>
        /// Quantity to sell, copied into SellAmount when confirm is pressed.
        /// </summary>
        int _currentQuantity;

        public void Show(string title, string description, string itemupgradename, IItemPresenter item, string closeButtonText,
            Action closeButtonAction, string confirmButtonText, Action<IItemPresenter> confirmButtonAction)
        {
            MaxAmountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("TrainingCard_Set_Amount", item.Amount());

            if(item != null && item.Amount() > 1)
            {
                SetGroup(item);
            }
            else
            {
                _currentQuantity = 1;
                SellMore.gameObject.SetActive(false);
                SellLess.gameObject.SetActive(false);
            }

            // Reads _currentQuantity at click time rather than at Show time, so button changes
            // made after Show are included.
            Action overrideConfirm = () =>
            {
                if (confirmButtonAction != null)
                {
                    item.SellAmount = _currentQuantity;
                    confirmButtonAction(item);
                }
            };


            Show(title, description, itemupgradename, closeButtonText, closeButtonAction,
                confirmButtonText, overrideConfirm);
        }

        public void Show(string title, string description, string itemupgradename, IUpgradePresenter upgrade, string closeButtonText,
            Action closeButtonAction, string confirmButtonText, Action<IUpgradePresenter> confirmButtonAction)
        {
            
            MaxAmountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("TrainingCard_Set_Amount", upgrade.Amount);

            if (upgrade != null && upgrade.Amount > 1)
            {
                SetGroup(upgrade);
            }
            else
            {
                _currentQuantity = 1;
                SellMore.gameObject.SetActive(false);
                SellLess.gameObject.SetActive(false);
            }

            Action overrideConfirm = () =>
            {
                if (confirmButtonAction != null)
                {
                    upgrade.SellAmount = _currentQuantity;
                    confirmButtonAction(upgrade);
                }
            };

            Show(title, description, itemupgradename, closeButtonText, closeButtonAction, 
                confirmButtonText, overrideConfirm);
        }

        private void Show(string title, string description, string itemupgradename, string closeButtonText,
            Action closeButtonAction, string confirmButtonText, Action confirmButtonAction)
        {
            _onConfirm = confirmButtonAction;
            _onClose = closeButtonAction;


            if (Title != null)
            {
                Title.text = title;
            }

            if (Description != null)
            {
                Description.text = description;
            }
            
            if (ItemUpgradeNameLabel != null)
            {
                ItemUpgradeNameLabel.text = itemupgradename;
            }
           

            if (ConfirmButtonLabel != null)
            {
                ConfirmButtonLabel.text = confirmButtonText;
            }

            // The cancel button is only ever hidden here, never shown, so when a callback is given
            // it keeps whatever active state it already had.
            if (_onClose == null)
            {
                CancelButton.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Places the content widget at WidgetPosition with zero local offset and unit scale, and
        /// keeps it as the target for quantity updates.
        /// </summary>
        public void ReparentWidgetIntoPopup(SellObjectPopupContentWidget widget)
        {
            var trans = widget.transform;
            trans.SetParent(WidgetPosition);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            _objectWidget = widget;
        }

        /// <summary>
        /// Runs the wrapped callback, which sets SellAmount first, then hides the popup.
        /// </summary>
        public void OnConfirmClick()
        {
            if (_onConfirm != null)
            {
                _onConfirm();
            }
            Hide();
        }

        /// <summary>
        /// Closes only when a close callback exists; with none, the click does nothing.
        /// </summary>
        public void OnCloseClick()
        {
            if (_onClose != null)
            {
                _onClose();
                Hide();
            }
        }

        /// <summary>
        /// Shared by both buttons; the object is deactivated before Dispose is called.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            Dispose();
        }

        private void SetGroup(IItemPresenter grouped)
        {
            SetGroup(grouped.Amount(), grouped.SellRewards);
        }

        private void SetGroup(IUpgradePresenter grouped)
        {
            SetGroup(grouped.Amount, grouped.SellRewards);
        }
        
        /// <summary>
        /// Resets the quantity to 1 and binds the hold buttons, each of which passes an increment
        /// count. Example: with 5 owned, three increments of 2 from 1 give 7, which UpdateCounter
        /// clamps to 5; going below 1 clamps back to 1.
        /// </summary>
        private void SetGroup(int amount, IEnumerable<ICostPresenter> cost)
        {
            _currentQuantity = 1;
            _max = amount;
            
            SellMore.gameObject.SetActive(true);
            SellLess.gameObject.SetActive(true);
            
            SellMore.ClickAction = increments =>
            {
                _currentQuantity += increments;
                UpdateCounter(cost);
            };

            SellLess.ClickAction = increments =>
            {
                _currentQuantity -= increments;

                UpdateCounter(cost);
            };

            UpdateCounter(cost);
        }

        /// <summary>
        /// Clamping happens here rather than in the button handlers, so every change is bounded to
        /// 1.._max before the content widget shows the quantity, cost and maximum.
        /// </summary>
        private void UpdateCounter(IEnumerable<ICostPresenter> cost)
        {
            if (_objectWidget != null)
            {
                _currentQuantity = Mathf.Clamp(_currentQuantity, 1, _max);
                _objectWidget.UpdateQuantity(cost, _currentQuantity, _max);
            }
            else
            {
                _currentQuantity = 1;
            }
        }
    }
}
