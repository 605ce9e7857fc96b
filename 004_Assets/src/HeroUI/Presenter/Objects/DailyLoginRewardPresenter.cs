/*
 * Holds one day's login reward, its day number and its status, all set once in the constructor and
 * not changed afterwards.
 */
namespace HeroUI.Presenter.Objects
{
	public class DailyLoginRewardPresenter : IDailyLoginRewardPresenter
    {
        public DailyLoginRewardPresenter(int day, DailyLoginRewardStatus status, Reward reward)
        {
            Day = day;
            Status = status;
            Reward = reward;
        }

        public int Day { get; private set; }

        public DailyLoginRewardStatus Status { get; private set; }

        public Reward Reward { get; private set; }
    }
}
