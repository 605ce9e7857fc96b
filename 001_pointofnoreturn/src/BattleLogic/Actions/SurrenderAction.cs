/*
 * Takes a player out of the battle: Apply calls the state's Surrender, which rebuilds the player
 * list without that player.
 */
using System;
using BattleLogic;

namespace BattleLogic.Actions
{
    [Serializable]
    public class SurrenderAction : PlayerAction
    {
        private BaseHeroPlayer player;

        public SurrenderAction (BaseHeroPlayer player)
        {
            this.Player = player;
        }

        public override BaseHeroPlayer Player {
            get {
                return player;
            }
            set {
                player = value;
            }
        }

        /// <summary>
        /// Always throws, so a surrender cannot be replayed on a cloned state.
        /// </summary>
        public override PlayerAction CopyFrom (HeroBattleState battle)
        {
            throw new NotSupportedException ("Surrender can't be translated into other Game States");
        }

        public override void Apply (HeroBattleState battle)
        {
            battle.Surrender (this.Player);
        }
    }
}
