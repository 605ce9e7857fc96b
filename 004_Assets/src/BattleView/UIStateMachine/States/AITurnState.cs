/*
 * Handles input while the AI takes its turn. Taps on own or enemy units are swallowed with false
 * instead of bubbling to the parent. A portrait tap on a human-owned unit shows that unit's
 * decimates and then passes up. Entry and exit only log.
 */
using BattleView.UIStateMachine.States;
using BattleExtension;
using BattleLogic;
using BattleLogic.Tiles;

namespace BattleView.UIStateMachine.States
{
    public class AITurnState : BaseBattleUIState
    {
        public AITurnState(IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base(stateMachine, executor, parent) {
        }

        public override bool TappedEnemyUnit(IUnit unit) {
            return false;
        }

        public override bool TappedOwnUnit(IUnit unit) {
            return false;
        }

        public override bool TappedOutsideBattlefield() {
            this.executor.HideDecimates();
            return base.TappedOutsideBattlefield();
        }

        public override bool TappedPortrait(IUnit unit) {
            // A unit without a Base, or one whose owner is not Human, clears the decimates and
            // portrait selection and stops there, returning false.
            if (unit.Base != null && this.isPlayerHuman(unit.Base.Owner)) {
                this.executor.HideDecimates();
                this.executor.ShowDecimates(unit.Base);

                return base.TappedPortrait(unit);
            }
            else {
                this.executor.HideDecimates();
                this.executor.DeselectAllUnitPortraits();

                return false;
            }
        }

        public override void OnEntry(bool isReentry) {
            DebugLog.Debug("AITurnState: OnEntry({0})", isReentry);
        }

        public override void OnExit() {
            DebugLog.Debug("AITurnState: OnExit()");
        }
    }
}
