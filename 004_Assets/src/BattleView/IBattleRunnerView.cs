using BattleExtension;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleView.Players;
using BattleView.UIStateMachine;

namespace BattleView
{
    // The battle runner's view as the UI states and the HUD see it: players, units, and the user's actions.
    public interface IBattleRunnerView : IViewDataSourceDelegate
    {
        BaseHeroPlayer CurrentPlayer { get; }
        BaseHeroPlayer GetPlayer(IPlayerDefinition playerDefinition);
        /// <summary>
        /// MoveAttack combines the other two: it takes both the tile to move to and the tile to
        /// attack.
        /// </summary>
        void AttackTarget(BaseUnit attacker, ITile targetTile);
        void MoveUnit(IUnit unit, ITile pendingMovementTile);
        void MoveAttack(IUnit unit, ITile pendingMovementTile, ITile attackTile);
    }
}
