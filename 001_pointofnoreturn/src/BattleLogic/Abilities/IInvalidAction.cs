/*
 * Describes a rejected action by its reason and its target tile.
 */
using BattleLogic.Tiles;

namespace BattleLogic.Abilities
{
    public interface IInvalidAction
    {
        InvalidActionType Reason { get; }
        ITile Target { get; }

    }
}
