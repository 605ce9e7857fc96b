/*
 * Fills a rarity reward card. It shows the highest usable rarity's name and colour and describes
 * the unlock as a step from the lowest to the highest rarity.
 */
using HeroUI.Presenter.Objects;
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class PromotionRarityRewardWidget : HeroUIWidget
    {
        public UILabel RarityNameLabel;
        public UILabel RarityDescriptionLabel;
        public UISprite RaritySprite;
        public TweenTransform TweenTransform;

        public void Show(IEnumerable<IRarityPresenter> allUsableRarities)
        {
            Show();

            // Sorting by Level ascending makes First the lowest and Last the highest rarity; with
            // a single rarity both are the same entry, so the description names it twice.
            allUsableRarities = HeroLinq.Enumerable.OrderBy(allUsableRarities, rarity => rarity.Level);

            IRarityPresenter lowerRarityPresenter = HeroLinq.Enumerable.First(allUsableRarities);
            IRarityPresenter higherRarityPresenter = HeroLinq.Enumerable.Last(allUsableRarities);

            string lowerRarityName = LocalizationManager.GetLocalizedString(lowerRarityPresenter.RarityName);
            string higherRarityName = LocalizationManager.GetLocalizedString(higherRarityPresenter.RarityName);

            string rarityDescription = LocalizationManager.GetLocalizedStringWithFormat("Rewards_Promotion_RarityUnlockedDescription", lowerRarityName, higherRarityName);

            RarityNameLabel.text = higherRarityName;
            // The label and the sprite both take the higher rarity's packed ColorCode, converted
            // through NGUIMath.IntToColor.
            RarityNameLabel.color = NGUIMath.IntToColor(higherRarityPresenter.ColorCode);

            RaritySprite.color = NGUIMath.IntToColor(higherRarityPresenter.ColorCode);
            RarityDescriptionLabel.text = rarityDescription;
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
