/*
 * Fills and toggles an ability reward card and sets the endpoints of its transform tween.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class PromotionAbilityRewardWidget : HeroUIWidget
    {
        public UILabel AbilityNameLabel;
        public UILabel AbilityDescriptionLabel;
        public UISprite AbilitySprite;
        public TweenTransform TweenTransform;

        public void Show(IUpgradePresenter upgrade)
        {
            Show();

            // The name is treated as a localization key, but the description is shown exactly as
            // given.
            AbilityNameLabel.text = LocalizationManager.GetLocalizedString(upgrade.Name);
            AbilityDescriptionLabel.text = upgrade.Description;
            AbilitySprite.spriteName = upgrade.IconName;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetTweenTransformStartEnd(Transform start, Transform end)
        {
            this.TweenTransform.from = start;
            this.TweenTransform.to = end;
        }
    }
}
