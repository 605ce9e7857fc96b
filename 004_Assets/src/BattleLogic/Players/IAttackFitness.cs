/*
 * Gives a float score to an attack action from a tile in a state.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;

namespace BattleLogic.Players {
    public interface IAttackFitness {
        float Apply(AttackAction action, ITile from, HeroBattleState state);
    }
}
