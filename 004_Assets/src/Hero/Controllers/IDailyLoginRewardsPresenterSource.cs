using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace Hero.Controllers
{
    // What the daily login rewards screen and the popup queue read from the daily login rewards controller.
    public interface IDailyLoginRewardsPresenterSource
    {
        Dictionary<int, IDailyLoginRewardPresenter> GetLoginRewardsForThisMonth();

        /// <summary>
        /// Returns null when no popup should be queued.
        /// </summary>
        DailyLoginRewardsPopupOperation CreatePopupOperationIfPendingRewardsOtherwiseNull();

        string LocalizedTitle();
    }
}
