/*
 * Fills a grid with reward preview widgets. All of them share the one tooltip manager and pool
 * that Init creates, so Init must run before ShowRewards. Each ShowRewards call first disposes and
 * destroys the previous previews.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;

namespace HeroUI.Widgets
{
    public class RewardsGridWidget : HeroUIWidget
    {
        public UIGrid Grid;
        private ScreenServices services;

        private TooltipPool tooltipPool;
        private BattleBriefingTooltipManager tooltipManager;

        public void Init(ScreenServices services)
        {
            this.services = services;

            tooltipPool = new TooltipPool(services.UiFactory);
            tooltipManager = new BattleBriefingTooltipManager(services.UiFactory, tooltipPool);
        }

        public void ShowRewards(List<IRewardPreviewPresenter> rewardPreviews)
        {
            Clear();

            foreach (var item in rewardPreviews)
            {
                var widget = services.UiFactory.GetInstance<RewardPreviewWidget>(Grid.transform);
                widget.Init(services.UiFactory, tooltipManager);
                // Every preview gets the "expedition" category.
                widget.Show(item, "expedition");
            }

            Grid.Reposition();
        }

        public void Clear()
        {
            foreach (var child in Grid.GetChildList())
            {
                Grid.RemoveChild(child);
                // Each grid child must carry a RewardPreviewWidget. Dispose is called on it before
                // the object is destroyed.
                child.gameObject.GetComponent<RewardPreviewWidget>().Dispose();
                NGUITools.Destroy(child.gameObject);
            }
        }
    }
}
