/*
 * Displays one reward resource as an icon and an amount, and handles taps on it. Show uses the
 * supply-chest icon for user resources and the resource's own icon otherwise, and keeps the
 * tooltip manager and category for later taps. A tap opens a tooltip when a manager was given and
 * otherwise raises OnClick. Select and Deselect toggle a highlight container and its tween.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class RewardResourceWidget : HeroUIWidget
    {
        public UILabel AmountLabel;
        public UISprite UiSprite;
        public UITweener TweenSelected;
        private ITooltipManager tooltipManager;
        private string category;
        public IResourcePresenter Resource;
        public GameObject SelectedContainer;

        public Action<RewardResourceWidget> OnClick;

        public void Show(ITooltipManager tooltipManager, IResourcePresenter resource, string category)
        {
            this.tooltipManager = tooltipManager;
            Resource = resource;
            if (resource is IUserResourcePresenter)
            {
                UiSprite.spriteName = NamingConventions.Assets.RewardChestSupplyIcon(resource.Type);
            }
            else
            {
                UiSprite.spriteName = resource.IconName;
            }
            AmountLabel.text = resource.Amount.ToString();
            this.category = category;
        }

        public void HandleOnClicked()
        {
            // A non-null tooltip manager takes precedence, so OnClick fires only for widgets shown
            // with a null manager.
            if (tooltipManager != null)
            {
                tooltipManager.CreateTooltipIfNecessary(Resource, transform.position, category);
            }
            else if (OnClick != null)
            {
                OnClick(this);
            }
        }

        public void Select()
        {
            SelectedContainer.SetActive(true);
            TweenSelected.PlayForward();
        }

        public void Deselect()
        {
            SelectedContainer.SetActive(false);
            // Rewinds the tween to its start and disables it, so the highlight is reset for the
            // next Select.
            TweenSelected.ResetToForwardBeginning();
            TweenSelected.enabled = false;
        }
    }
}
