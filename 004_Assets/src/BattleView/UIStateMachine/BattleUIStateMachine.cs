/*
 * Runs the battle screen's input handling as a hierarchical state machine. The constructor builds
 * a fixed tree of state objects, and each tap or turn event is forwarded to the current state. The
 * BaseBattleUIState default handlers pass any event a state does not handle up to its parent.
 * Transitions go through SwitchStateTo, which exits states from the current one up to the ancestor
 * it shares with the target, then enters states from below that ancestor down to the target. Start
 * must be called before any event arrives, because until then the current state is an EmptyState.
 */
using BattleView.UIStateMachine.States;
using BattleExtension;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;

namespace BattleView.UIStateMachine
{
    /// <summary>
    /// Also implements IBattleUIState itself, with a null Parent and empty OnEntry and OnExit, so
    /// the machine has no entry or exit behaviour of its own.
    /// </summary>
    public class BattleUIStateMachine : IBattleUIState, IBattleUIStateMachine
    {
        //State instances
        private RootState rootState;
        private UnitPlacementState unitPlacementState;
        private HumanTurnState humanTurnState;
        private GameEndedState gameEndedState;
        private NoUnitSelectedState noUnitSelectedState;
        private ControlSelectedUnitState controlSelectedUnitState;
        private NovaSelectedState novaSelectedState;
        private AbilityWithTileTargetState abilityWithTileTargetState;
        private AbilityWithUnitTargetState abilityWithUnitTargetState;
        private PendingMovementState pendingMovementState;
        private AITurnState aiTurnState;

        /// <summary>
        /// The third constructor argument sets each state's parent. RootState and GameEndedState
        /// have none. UnitPlacement, HumanTurn and AITurn sit under RootState, NoUnitSelected and
        /// ControlSelectedUnit sit under HumanTurn, and Nova, AbilityWithTileTarget,
        /// AbilityWithUnitTarget and PendingMovement sit under ControlSelectedUnit. Only
        /// NovaSelectedState and AbilityWithTileTargetState receive the board.
        /// </summary>
        public BattleUIStateMachine(IUIExecutor actionExecutor, IBattleRunnerView runnerView, Board board, IBattleDefinition battleDefinition) {
            var executor = actionExecutor;
            this.rootState = new RootState(this, executor, null, runnerView, battleDefinition);
            this.unitPlacementState = new UnitPlacementState(this, executor, rootState);
            this.gameEndedState = new GameEndedState(this, executor, null);
            this.humanTurnState = new HumanTurnState(this, executor, rootState);
            this.noUnitSelectedState = new NoUnitSelectedState(this, executor, humanTurnState);
            this.controlSelectedUnitState = new ControlSelectedUnitState(this, executor, humanTurnState);
            this.novaSelectedState = new NovaSelectedState(this, executor, controlSelectedUnitState, board);
            this.abilityWithTileTargetState = new AbilityWithTileTargetState(this, executor, controlSelectedUnitState, board);
            this.abilityWithUnitTargetState = new AbilityWithUnitTargetState(this, executor, controlSelectedUnitState);
            this.pendingMovementState = new PendingMovementState(this, executor, controlSelectedUnitState);
            this.aiTurnState = new AITurnState(this, executor, rootState);
            // No state is entered here; OnEntry is first called in Start.
            this.currentState = new EmptyState();
        }

        IBattleUIState currentState;
        public IBattleUIState CurrentState {
            get {
                return currentState;
            }
        }
            
        #region IBattleUIState implementation
        /// <summary>
        /// Always null, and the setter ignores its value.
        /// </summary>
        public virtual IBattleUIState Parent {
            get {
                return null;
            }
            set {
                
            }
        }
        #endregion

        #region IBattleUIStateMachine implementation

        /// <summary>
        /// Enters only RootState, with isReentry false, without going through SwitchStateTo, so the
        /// EmptyState is never exited. Calling Start again re-runs RootState.OnEntry(false) without
        /// exiting whatever state is current.
        /// </summary>
        public void Start() {
            this.currentState = this.rootState;
            DebugLog.Info("BattleUI:OnEntry: {0}|false", this.rootState.GetType().Name);
            this.rootState.OnEntry(false);
        }

        /// <summary>
        /// Each event method logs a breadcrumb and returns the current state's answer. Whether the
        /// event counts as handled is decided by that state, or by an ancestor through the base
        /// handlers.
        /// </summary>
        public bool TappedOwnUnit(IUnit unit) {
            DebugLog.AddBreadcrumb("BattleUI:TappedOwnUnit: " + unit);
            return this.currentState.TappedOwnUnit(unit);
        }

        public bool TappedEnemyUnit(IUnit unit) {
            DebugLog.AddBreadcrumb("BattleUI:TappedEnemyUnit: " + unit);
            return this.currentState.TappedEnemyUnit(unit);
        }

        public bool TappedEnvironmentUnit(IUnit unit) {
            DebugLog.AddBreadcrumb("BattleUI:TappedEnvironmentUnit: " + unit);
            return this.currentState.TappedEnvironmentUnit(unit) ;
        }

        public bool TappedEmptyTile(ITile tile) {
            DebugLog.AddBreadcrumb("BattleUI:TappedEmptyTile: " + tile);
            return this.currentState.TappedEmptyTile(tile);
        }

        public bool TappedOutsideBattlefield() {
            DebugLog.AddBreadcrumb("BattleUI:TappedOutsideBattlefield");
            return this.currentState.TappedOutsideBattlefield();
        }

        public bool TappedAbility(IAbility ability) {
            DebugLog.AddBreadcrumb("BattleUI:TappedAbility: " + ability.ToString());
            return this.currentState.TappedAbility(ability);
        }

        public bool TappedPortrait(IUnit unit) {
            DebugLog.AddBreadcrumb("BattleUI:TappedPortrait: " + unit.ToString());
            return this.currentState.TappedPortrait(unit);
        }

        public bool TurnChanged(BaseHeroPlayer player) {
            DebugLog.AddBreadcrumb("BattleUI:TurnChanged: " + player.ToString());
            return this.currentState.TurnChanged(player);
        }

        public bool HandleSelectedPlacementPortrait(IUnit unit) {
            DebugLog.AddBreadcrumb("BattleUI:HandleSelectedPlacementPortrait: " + unit.ToString());
            return this.currentState.HandleSelectedPlacementPortrait(unit);
        }
        #endregion

        #region IBattleUIState implementation

        public void OnExit() {
        }

        public void OnEntry(bool isReentry) {
        }
        #endregion

        /// <summary>
        /// Takes each state on s1's chain, starting with s1 itself, and walks s2's whole chain
        /// looking for it, so the first hit is the deepest ancestor of s1 that is also on s2's
        /// chain. parentTmp, not ancestor, is returned because ancestor has already stepped up once
        /// more after the break. Example: from PendingMovementState to NoUnitSelectedState, neither
        /// PendingMovement nor ControlSelectedUnit is on the target's chain, but HumanTurnState is,
        /// so it is returned. The result is null when the chains share nothing, as with
        /// GameEndedState, which has no parent.
        /// </summary>
        private IBattleUIState firstCommonAncestor(IBattleUIState s1, IBattleUIState s2) {
            IBattleUIState ancestor = s1;
            IBattleUIState parentTmp = null;
            bool found = false;
            while(!found && ancestor != null) {
                parentTmp = s2;
                while(!found && parentTmp != null) {
                    if(ancestor == parentTmp) {
                        found = true;
                        break;
                    }
                    parentTmp = parentTmp.Parent;
                }
                ancestor = ancestor.Parent;
            }
            return found ? parentTmp : null;
        }

        /// <summary>
        /// Calls OnExit child before parent and stops before the ancestor, so the shared ancestor
        /// stays active. With a null ancestor the loop runs past the top of the chain, so the root
        /// is exited too.
        /// </summary>
        private void recursiveOnExitUntilAncestor(IBattleUIState state, IBattleUIState ancestor) {
            for(IBattleUIState tmpState = state; tmpState != ancestor; tmpState = tmpState.Parent) {
                tmpState.OnExit();
                DebugLog.Info("BattleUI:OnExit: {0}", tmpState.GetType().Name);
            }
        }

        /// <summary>
        /// Recurses to the parent first, so states are entered top-down, parent before child, and
        /// the ancestor itself is not entered. Parents always get isReentry false. The else branch
        /// applies only when the target is the ancestor, and then that single state gets
        /// OnEntry(true).
        /// </summary>
        private void recursiveOnEnterUntilAncestor(IBattleUIState currentState, IBattleUIState commonAncestor, bool reentry) {
            if(currentState != commonAncestor) {
                recursiveOnEnterUntilAncestor(currentState.Parent, commonAncestor, false);
                DebugLog.Info("BattleUI:OnEntry: {0}|{1}", currentState.GetType().Name, reentry);
                currentState.OnEntry(reentry);
            }
            else if(reentry) {
                DebugLog.Info("BattleUI:OnEntry: {0}|{1}", currentState.GetType().Name, reentry);
                currentState.OnEntry(true);
            }
        }

        /// <summary>
        /// Example: from NoUnitSelectedState to PendingMovementState the common ancestor is
        /// HumanTurnState. NoUnitSelected exits, then ControlSelectedUnit and PendingMovement are
        /// entered with false. Switching to the current state or one of its ancestors makes the
        /// target the common ancestor: the states below it exit, and only the target gets
        /// OnEntry(true).
        /// </summary>
        public void SwitchStateTo(IBattleUIState nextState) {
            DebugLog.AddBreadcrumb("BattleUI:SwitchingStateTo: " + nextState.GetType().Name);
            IBattleUIState firstCommonAncestor = this.firstCommonAncestor(this.currentState, nextState);
            bool reentry = (nextState == firstCommonAncestor);
            this.recursiveOnExitUntilAncestor(this.currentState, firstCommonAncestor);
            // currentState is updated before the entry calls, so anything an OnEntry triggers
            // already sees the new state.
            this.currentState = nextState;
            this.recursiveOnEnterUntilAncestor(this.currentState, firstCommonAncestor, reentry);
        }

        /// <summary>
        /// Setup runs before the switch so the target's OnEntry sees the new unit, even when the
        /// target is already current and is only reentered.
        /// </summary>
        public void GoToControlSelectedUnitState(IUnit unit) {
            this.controlSelectedUnitState.Setup(unit);
            SwitchStateTo(this.controlSelectedUnitState);
        }

        public void GoToNoUnitSelectedState() {
            SwitchStateTo(this.noUnitSelectedState);
        }

        public void GoToUnitPlacement() {
            SwitchStateTo(this.unitPlacementState);
        }

        public void GoToHumanTurn() {
            SwitchStateTo(this.humanTurnState);
        }

        public void GoToAITurn() {
            SwitchStateTo(this.aiTurnState);
        }

        public void GoToAbilityWithUnitTargetState(IUnit unit) {
            this.abilityWithUnitTargetState.Setup(unit);
            SwitchStateTo(abilityWithUnitTargetState);
        }

        public void GoToPendingMovementState(IUnit unit) {
            this.pendingMovementState.Setup(unit);
            SwitchStateTo(this.pendingMovementState);
        }

        public void GoToAbilityWithTileTargetState(IUnit selectedUnit) {
            abilityWithTileTargetState.Setup(selectedUnit);
            SwitchStateTo(abilityWithTileTargetState);
        }

        public void GoToNovaSelectedState(IUnit selectedUnit) {
            novaSelectedState.Setup(selectedUnit);
            this.SwitchStateTo(this.novaSelectedState);
        }

        public void GoToGameEnded() {
            SwitchStateTo(gameEndedState);
        }
    }
}
