/*
 * Last-side-standing victory rule: a player counts as alive while it still owns at least one unit.
 */
using System;
using BattleLogic;
using HeroLinq;

namespace BattleLogic
{
    [Serializable]
    public class KillThemAllHeroGame: BaseHeroGame
    {
        public KillThemAllHeroGame (HeroBattleState state): base(state)
        {
            currentState = state;
        }

        public override BaseHeroPlayer Winner ()
        {
            var PlayersAlive = Players().Where (
                p => p.Units.Count >= 1
            );
            int count = PlayersAlive.Count ();
            // A state where no player has units is treated as a model error.
            if (count == 0) {
                throw new HeroGameModelException ("Mutual Anihilation... The impossible just happened");
            }
            if (count == 1) {
                return PlayersAlive.First ();
            }
            // Two or more players still have units, so the battle is undecided.
            return null;
        }
    }
}
