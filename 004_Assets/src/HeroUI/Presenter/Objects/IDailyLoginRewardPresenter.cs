/*
 * One day in the daily login rewards: its day number, its status and its reward.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IDailyLoginRewardPresenter
    {
        int Day { get; }

        DailyLoginRewardStatus Status { get; }

        Reward Reward { get; }
    }
}
