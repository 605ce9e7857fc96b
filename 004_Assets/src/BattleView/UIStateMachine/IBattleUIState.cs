/*
 * One state of the battle UI, with entry and exit hooks and a handler for each tap and turn
 * change; EmptyState, which handles nothing, returns false from every handler.
 */
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;

namespace BattleView.UIStateMachine
{
    public interface IBattleUIState
    {
        IBattleUIState Parent { get; set; }
        void OnEntry(bool isReentry);
        void OnExit();
        bool TappedOwnUnit(IUnit unit);
        bool TappedEnemyUnit(IUnit unit);
        bool TappedEnvironmentUnit(IUnit unit);
        bool TappedEmptyTile(ITile tile);
        bool TappedOutsideBattlefield();
        bool TappedAbility(IAbility ability);
        bool TappedPortrait(IUnit unit);
        bool TurnChanged(BaseHeroPlayer player);
        bool HandleSelectedPlacementPortrait(IUnit unit);
    }
}
