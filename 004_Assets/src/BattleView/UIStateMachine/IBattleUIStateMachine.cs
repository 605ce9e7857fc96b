/*
 * Moves the battle UI between states: CurrentState is the active one, SwitchStateTo sets a given
 * state, and each GoTo method enters a named state, some of them for a given unit.
 */
namespace BattleView.UIStateMachine
{
    public interface IBattleUIStateMachine
    {
        IBattleUIState CurrentState { get; }
        void Start();
        void SwitchStateTo(IBattleUIState nextState);
        void GoToControlSelectedUnitState(IUnit unit);
        void GoToNoUnitSelectedState();
        void GoToUnitPlacement();
        void GoToHumanTurn();
        void GoToAITurn();
        void GoToAbilityWithUnitTargetState(IUnit unit);
        void GoToPendingMovementState(IUnit unit);
        void GoToAbilityWithTileTargetState(IUnit selectedUnit);
        void GoToNovaSelectedState(IUnit selectedUnit);
        void GoToGameEnded();
    }
}
