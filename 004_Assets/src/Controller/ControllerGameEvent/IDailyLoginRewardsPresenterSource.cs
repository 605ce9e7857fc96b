using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace Hero.Controllers
{
    // What the daily login rewards screen reads: this month's rewards by day and the month's title.
    public interface IDailyLoginRewardsPresenterSource
    {
        Dictionary<int, IDailyLoginRewardPresenter> GetLoginRewardsForThisMonth();
        DailyLoginRewardsPopupOperation CreatePopupOperationIfPendingRewardsOtherwiseNull();
        string LocalizedTitle();
    }
}
