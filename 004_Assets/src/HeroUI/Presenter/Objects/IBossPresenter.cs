/*
 * Boss data for a shire: win and battle counts, next battle and last victory values, and time
 * queries that take the current unix time from the caller.
 */
namespace HeroUI.Presenter.Objects
{
    public interface IBossPresenter
    {
        string Name { get; }
        int BeatenAmount { get; }
        int BattlesAmount { get; }
        int NextBattle { get; }
        int LastVictory { get; }
        bool IsActive { get; }
        int RemainingSeconds(double unixTime);
        /// <summary>
        /// Takes the unix time as an int, while RemainingSeconds takes a double, so callers pass
        /// the matching type to each.
        /// </summary>
        float RecoveryProgress(int unixTime);
        string SpriteName { get; }
    }
}
