/*
 * Expedition states; the last marks an expedition blocked by another one that is running or
 * unclaimed.
 */
namespace HeroUI.Presenter.Objects
{
    public enum ExpeditionState
    {
        Available,
        Running,
        Claimable,
        BlockedByOtherRunningOrUnclaimed
    }
}
