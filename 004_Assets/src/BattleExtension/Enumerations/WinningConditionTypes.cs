/*
 * Winning conditions; KillThemAll, valued 0, is the only member.
 */
namespace BattleExtension.Enumerations {
    public enum WinningConditionTypes {
        KillThemAll,
    }
}
