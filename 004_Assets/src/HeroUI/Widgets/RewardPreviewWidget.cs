/*
 * Shows a reward preview by creating a child widget under its own transform, picked by the
 * preview's reward type, and keeps that child so Dispose can release it. Init must supply the
 * resource factory and tooltip manager before Show, because every branch uses both of them.
 */
using UnityEngine;
using HeroUI.Tooltips;
using HeroUI.Rewards;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class RewardPreviewWidget : UIWidget<RewardPreviewWidget>
    {
        /// <summary>
        /// Category given to the most recent Show call; it is also passed to the child widgets and
        /// reward data.
        /// </summary>
        public string Category {get; private set;}

        private ITooltipManager tooltipManager;
        private IUnityResourceInstantiator uiFactory;
        /// <summary>
        /// Set by each branch of Show and released by Dispose.
        /// </summary>
        private IUIWidget currentWidget;

        /// <summary>
        /// The base widget is disposed first, then the child created by Show.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DisposeCurrentWidget();
        }

        public void Init(IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
        }

        public void Show(IRewardPreviewPresenter rewardPreview, string category)
		{
            this.Category = category;

			// A reward type with no matching case creates nothing and leaves currentWidget as it
			// was.
			switch (rewardPreview.RewardType)
			{
			case RewardPreviewType.Resource:
				// The resource presenter is built from the preview's supply type and its Min
				// amount.
				RewardResourcePresenter rewardResourcePresenter = new RewardResourcePresenter (rewardPreview.SupplyType, rewardPreview.Min);
				ResourceRewardPreviewWidget resourceRewardPreviewWidget = uiFactory.GetInstance<ResourceRewardPreviewWidget> (this.transform, Vector3.zero);
				resourceRewardPreviewWidget.Show (rewardResourcePresenter, tooltipManager, category);
				this.currentWidget = resourceRewardPreviewWidget;
				break;
			case RewardPreviewType.ItemOrTrainingCard:
				// This child is set up through Init and the two colour calls instead of a Show
				// call; item rarities are applied before training card rarities.
				ItemOrTrainingCardRewardPreviewWidget itemOrTrainingCardRewardPreviewWidget = uiFactory.GetInstance<ItemOrTrainingCardRewardPreviewWidget> (this.transform, Vector3.zero);
                itemOrTrainingCardRewardPreviewWidget.Init(tooltipManager, category);
				itemOrTrainingCardRewardPreviewWidget.ShowItemColors(rewardPreview.ItemRarities);
				itemOrTrainingCardRewardPreviewWidget.ShowTrainingCardColors(rewardPreview.TrainingCardRarities);
				this.currentWidget = itemOrTrainingCardRewardPreviewWidget;
				break;
			case RewardPreviewType.Loot:
				LootRewardPreviewWidget lootRewardPreviewWidget = uiFactory.GetInstance<LootRewardPreviewWidget> (this.transform, Vector3.zero);
				lootRewardPreviewWidget.Show (tooltipManager);
				this.currentWidget = lootRewardPreviewWidget;
				break;
			case RewardPreviewType.SpecificItem:
                // Builds a one-unit reward of type "item" named by the supply type, and shows it
                // in a RewardWidget placed under the preview's pivot rather than at this widget's
                // root.
                SpecificItemRewardPreviewWidget itemRewardPreviewWidget = uiFactory.GetInstance<SpecificItemRewardPreviewWidget>(this.transform, Vector3.zero);
                RewardWidget rewardWidget = uiFactory.GetInstance<RewardWidget>(itemRewardPreviewWidget.pivot.transform);
                ParsedReward parsedReward = new ParsedReward();
                parsedReward.amount = 1;
                parsedReward.category = category;
                parsedReward.type = "item";
                parsedReward.name = rewardPreview.SupplyType;
                rewardWidget.ShowReward(uiFactory, tooltipManager, new Reward(parsedReward, null));
				itemRewardPreviewWidget.Show (tooltipManager);
                currentWidget = itemRewardPreviewWidget;
				break;
            case RewardPreviewType.SpecificUpgrade:
                // Same as the specific item case, but the reward type is "regimentUpgrade".
                SpecificUpgradeRewardPreviewWidget upgradeRewardPreviewWidget = uiFactory.GetInstance<SpecificUpgradeRewardPreviewWidget>(this.transform, Vector3.zero);
                RewardWidget upgradeRewardWidget = uiFactory.GetInstance<RewardWidget>(upgradeRewardPreviewWidget.pivot.transform);
                ParsedReward upgradeReward = new ParsedReward();
                upgradeReward.amount = 1;
                upgradeReward.category = category;
                upgradeReward.type = "regimentUpgrade";
                upgradeReward.name = rewardPreview.SupplyType;
                upgradeRewardWidget.ShowReward(uiFactory, tooltipManager, new Reward(upgradeReward, null));
                upgradeRewardPreviewWidget.Show(tooltipManager);
                currentWidget = upgradeRewardPreviewWidget;
                break;
            case RewardPreviewType.Special3starReward:
                Special3StarPreviewWidget special3StarPreviewWidget = uiFactory.GetInstance<Special3StarPreviewWidget>(this.transform, Vector3.zero);
                special3StarPreviewWidget.Show(tooltipManager);
                currentWidget = special3StarPreviewWidget;
                break;
            }
        }

        /// <summary>
        /// Does nothing when Show has not created a child.
        /// </summary>
        private void DisposeCurrentWidget()
        {
            if (currentWidget != null)
            {
                currentWidget.Dispose();
            }
        }
    }
}
