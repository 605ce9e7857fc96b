/*
 * One selectable consumable tile. Init stores the click callback and display options, sets the
 * collider from the options, and fills the sprite, rarity border colour and amount through
 * ChangeConsumable. ChangeConsumable can run again later to swap in an updated presenter. A click
 * passes the presenter and the widget to the callback. Select and Deselect toggle the highlight
 * and its tween, and Dispose drops references, so clicks after that do nothing.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ConsumableWidget : HeroUIWidget
    {
        public UISprite _Sprite;
        public UISprite Border;
        public UILabel _AmountLabel;
        public GameObject _SelectedState;
        public UITweener TweenSelected;
        public Collider _Collider;

        private IConsumablePresenter _consumable;
        private ConsumableDisplayOptions _displayOptions;
        private System.Action<IConsumablePresenter, ConsumableWidget> _onClickCallback;

        public IConsumablePresenter Consumable { get { return _consumable; } }

        public void Init(IConsumablePresenter consumable, ConsumableDisplayOptions displayOptions, System.Action<IConsumablePresenter, ConsumableWidget> onClickCallback)
        {
            _onClickCallback = onClickCallback;
            // Stored before ChangeConsumable, which reads the amount display option.
            _displayOptions = displayOptions;
            _Collider.enabled = !displayOptions.DisableCollider;
            ChangeConsumable(consumable);
        }

        public void ChangeConsumable(IConsumablePresenter consumable)
        {
            _consumable = consumable;
            _Sprite.spriteName = consumable.SpriteName;
            Border.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(consumable.Rarity));

            // PlainAmount shows the bare number; any other option, such as FancyAmount, uses the
            // localized amount format.
            if (_displayOptions.AmountDisplayOption == ConsumableAmountDisplayOptions.PlainAmount)
            {
                _AmountLabel.text = consumable.Amount.ToString();
            }
            else
            {
                _AmountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("Inventory_Amount", consumable.Amount);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            Cleanup();
        }

        private void Cleanup()
        {
            _consumable = null;
            _onClickCallback = null;
        }

        public void HandleOnClicked()
        {
            if (_onClickCallback != null)
            {
                _onClickCallback(Consumable, this);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Select()
        {
            _SelectedState.SetActive(true);
            TweenSelected.PlayForward();
        }

        public void Deselect()
        {
            _SelectedState.SetActive(false);
            // The tween is rewound and disabled, so a deselected tile does not keep animating.
            TweenSelected.ResetToForwardBeginning();
            TweenSelected.enabled = false;
        }
    }
}
