/*
 * Its pivot is where RewardPreviewWidget places the item's reward widget; Show only stores the
 * tooltip manager.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class SpecificItemRewardPreviewWidget : HeroUIWidget
    {
        public GameObject pivot;
        private ITooltipManager tooltipManager;

        public void Show(ITooltipManager tooltipManager)
        {
            this.tooltipManager = tooltipManager;
        }
    }
}
