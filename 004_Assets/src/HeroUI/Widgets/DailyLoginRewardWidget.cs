/*
 * Shows one day's reward and reports clicks to a callback supplied by the caller of Show. Show
 * never touches the selected marker; that is left to Select and Deselect.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    // One day of the daily login rewards: the day, its reward and whether it is collected, collectable or to come.
    public class DailyLoginRewardWidget : HeroUIWidget
    {
        public UILabel DayLabel;
        public RewardWidget RewardWidget;
        public GameObject CollectedState;
        public GameObject CollectableState;
        public GameObject SelectedState;

        /// <summary>
        /// Null until Show is called, so clicks before that are ignored.
        /// </summary>
        private Action<IDailyLoginRewardPresenter, DailyLoginRewardWidget> _onClick;

        public IDailyLoginRewardPresenter Reward { get; private set; }

        public void SetGameObjectName(string objectName)
        {
            gameObject.name = objectName;
        }

        public void Show(IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, IDailyLoginRewardPresenter reward,
            Action<IDailyLoginRewardPresenter, DailyLoginRewardWidget> onClick)
        {
            Reward = reward;
            _onClick = onClick;
            DayLabel.text = reward.Day.ToString();
            RewardWidget.ShowReward(uiFactory, tooltipManager, reward.Reward);
            // Any status other than Collected or Collectable leaves both markers hidden, which is
            // how a day still to come looks.
            CollectedState.SetActive(reward.Status == DailyLoginRewardStatus.Collected);
            CollectableState.SetActive(reward.Status == DailyLoginRewardStatus.Collectable);
        }

        public void Select()
        {
            SelectedState.SetActive(true);
        }

        public void Deselect()
        {
            SelectedState.SetActive(false);
        }

        public void HandleOnClicked()
        {
            if (_onClick != null)
            {
                // Passes this widget along with its reward, so the handler knows which widget was
                // clicked.
                _onClick(Reward, this);
            }
        }
    }
}
