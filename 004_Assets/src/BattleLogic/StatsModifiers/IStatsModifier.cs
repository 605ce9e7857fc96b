/*
 * Named stats modifier; Affect takes and returns IStats, so modifiers can be chained.
 */
using BattleLogic.Actions;
using BattleLogic.StatsModifiers;

namespace BattleLogic.StatsModifiers {
    public interface IStatsModifier {
        string Name { get; }
        IStats Affect(IStats stats);
    }
}
