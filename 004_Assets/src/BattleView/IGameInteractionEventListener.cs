/*
 * Declares callbacks for the user's selections during a battle, passing the coordinates of an
 * empty tile or the chosen ability; IMetaGameBattleContext exposes the listeners that receive
 * them.
 */
using BattleLogic.Abilities;

namespace BattleView
{
    public interface IGameInteractionEventListener
    {
        void PlayerUnitPlaced();
        void EnemyUnitSelected();
        void PlayerUnitSelected();
        void EnvironmentUnitSelected();
        void BattleStarted();
        void BattleFinished();
        void EmptyTileSelected(int x, int y);
        void OutsideSelected();
        void AbilitySelected(IAbility ability);
        void UnitInfoButtonPressed();
    }
}
