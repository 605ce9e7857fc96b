/*
 * Action that makes the given player surrender when applied; unlike tile-object actions, its
 * Player can be reassigned.
 */
namespace BattleLogic.Actions
{
    public class SurrenderAction : PlayerAction
    {
        public override BaseHeroPlayer Player { get { return player; } set { player = value; } }
        
        private BaseHeroPlayer player;        

        public SurrenderAction (BaseHeroPlayer player)
        {
            this.Player = player;
        }

        public override void Apply (HeroBattleState battle)
        {
            battle.Surrender (Player);
        }
    }
}
