/*
 * Read-only view of a regiment's meta game standing, as IMetaGameUnitCollection returns it; all
 * its members are getters, so battle code cannot change it.
 */
namespace BattleView
{
    public interface IMetaGameUnitContext
    {
        int XP { get; }
        int CurrentLevelMaxXP { get; }
        int Level { get; }
        bool IsRecovering { get; }
        bool HasNextRank { get; }
        int StarLevel { get; }
        int SortId { get; }
        string FactionIcon { get; }
        int FullStackSize { get; }
        double RegimentScore { get; }
        bool OnExpedition { get; }
        string I18nTitle { get; }
    }
}
