/*
 * The state of one daily login reward day: collected, collectable or unavailable.
 */
namespace HeroUI.Presenter.Objects
{
    public enum DailyLoginRewardStatus
    {
        Collected,
        Collectable,
        Unavailable
    }
}
