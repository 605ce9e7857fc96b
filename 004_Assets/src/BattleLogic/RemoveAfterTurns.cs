/*
 * A passive countdown that takes a unit off the board, and out of its owner's units, once a set
 * number of turns has passed. It hooks the battle's turn-change event to count down and the unit's
 * removal event to unhook itself.
 */
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic
{
    public class RemoveAfterTurns : Abilities.IAbility, Abilities.IPassiveAbility
    {
        HeroBattleState state;
        BaseUnit unit;

        public int TurnsLeft;


        public RemoveAfterTurns(HeroBattleState state, BaseUnit unit, int turnsLeft)
        {
            this.state = state;
            this.unit = unit;
            this.TurnsLeft = turnsLeft;

            state.OnTurnWillChangeEventHandler.AddAction(OnTurnChanged);
            unit.OnRemoveFromBoardEventHandler.AddAction(OnRemovedUnit);
        }

        private void OnTurnChanged(HeroBattleState state)
        {
            // Only events where the first player is current are counted; with TurnsLeft 2 the unit
            // is removed on the second such event, and a starting value of 0 never removes it.
            if (state.CurrentPlayer() == state.Players.First())
            {
                if (TurnsLeft > 0)
                {
                    TurnsLeft--;
                    if (TurnsLeft == 0)
                    {
                        unit.RemoveFromBoard(state.Board);
                        if (unit.Owner != null)
                        {
                            unit.Owner.RemoveUnit(unit);
                        }
                    }
                }

            }
        }
        private void OnRemovedUnit(BaseUnit tree)
        {
            state.OnTurnWillChangeEventHandler.RemoveAction(OnTurnChanged);
        }
    }
}
