/*
 * Serves as the shared base for the battle UI states. It holds the machine, the executor and a
 * parent link. Its virtual event handlers forward each event to the parent and return false once
 * there is none, so a state overrides only the events it handles. The protected helpers read a
 * unit's precomputed visual info to list ability targets and invalid actions. They also decide
 * whether a unit can still act, choose the state that follows a finished action, and show or hide
 * the movement overlays.
 */
using BattleView.UIStateMachine.States;
using BattleExtension;
using BattleExtension.Configuration;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleInfoText;
using Alsanor.Foundation.Json;

namespace BattleView.UIStateMachine.States
{
    public abstract class BaseBattleUIState : IBattleUIState
    {
        protected IBattleUIStateMachine stateMachine;
        protected IUIExecutor executor;

        public abstract void OnExit();

        public abstract void OnEntry(bool isReentry);

        public BaseBattleUIState(IBattleUIStateMachine stateMachine, IUIExecutor executor, IBattleUIState parent)
        {
            this.stateMachine = stateMachine;
            this.executor = executor;
            this.Parent = parent;
        }

        public IBattleUIState Parent {
            get;
            set;
        }

        /// <summary>
        /// Starts from Parent rather than this state and walks up; returns null when no RootState
        /// lies above.
        /// </summary>
        protected RootState RootState {
            get {
                IBattleUIState state = this.Parent;
                while (state != null && !(state is RootState)) {
                    state = state.Parent;
                }
                return state as RootState;
            }
        }

        protected BaseHeroPlayer CurrentPlayer {
            get {
                return this.executor.GetCurrentPlayer();
            }
        }

        protected bool isPlayerHuman(BaseHeroPlayer player) {
            return (player as Human) != null;
        }

        /// <summary>
        /// AttackableTargets is keyed by an (ability, origin tile) pair. The first entry matching
        /// both supplies the targets; a missing entry gives an empty result, not null.
        /// </summary>
        protected IEnumerable<ITargetable> GetAbilityTargetsFrom(ITile from, IUnitVisualInfo visualInfo, IAbility ability) {
            var result = (from kvp in visualInfo.AttackableTargets where(kvp.Key.Key == ability && kvp.Key.Value == @from) select kvp.Value).FirstOrDefault<IEnumerable<ITargetable>>();
            if(result == null) {
                result = Enumerable.Empty<ITargetable>();
            }
            return result.ToList<ITargetable>();
        }

        /// <summary>
        /// A lazy iterator, so each enumeration re-reads the targets. A tile is yielded as is, a
        /// tile object as the tile it stands on, and any other target as null, so exactly one item
        /// comes out per target.
        /// </summary>
        protected IEnumerable<ITile> GetAbilityTileTargetsFrom(ITile from, IUnitVisualInfo visualInfo, IAbility ability) {
            IEnumerable<ITargetable> targets = this.GetAbilityTargetsFrom(from, visualInfo, ability);
            foreach (ITargetable target in targets) {
                ITile tileTarget = null;
                if (target is ITile) {
                    tileTarget = target as ITile;
                }
                else if (target is TileObject) {
                    tileTarget = (target as TileObject).CurrentTile;
                }
                yield return tileTarget;
            }
        }

        protected void ShowCurrentAbilityTargets(IUnit unit, ITile tile, TileViewOverlay overlay) {
            IEnumerable<ITile> targets = this.GetAbilityTileTargetsFrom(tile, unit.VisualInfo, unit.View.GetCurrentAbility());
            this.executor.ShowOverlays(targets, overlay);
        }

        /// <summary>
        /// Measures reach from fromTile, which need not be the attacker's current tile.
        /// </summary>
        protected bool isEnemyATarget(IUnit attacker, ITile fromTile, IUnit defender) {
            IEnumerable<ITile> attackableTargets = this.GetAbilityTileTargetsFrom(fromTile, attacker.VisualInfo, attacker.View.GetCurrentAbility());
            return attackableTargets.Contains(defender.Base.CurrentTile);
        }

        /// <summary>
        /// InvalidTargets uses the same (ability, tile) key, here with the move tile. break leaves
        /// only the inner loop, so when several keys match, the match from the last of them wins.
        /// Null means no invalid action is recorded.
        /// </summary>
        protected IInvalidAction GetInvalidAction(IUnit unit, ITile moveTileToCheck, ITile attackTileToCheck, IAbility currentAbility) {
            IUnitVisualInfo visualInfo = unit.VisualInfo;
            IInvalidAction invalidAction = null;
            foreach (var kvp in visualInfo.InvalidTargets) {
                if (kvp.Key.Key == currentAbility && kvp.Key.Value == moveTileToCheck) {
                    foreach (var targetAction in kvp.Value) {
                        if(targetAction.Target == attackTileToCheck) {
                            invalidAction = targetAction;
                            break;
                        }
                    }
                }
            }
            return invalidAction;
        }

        protected bool UnitCanDoAction(IUnit unit) {
            if (unit.Base.DamageSystem.IsDead()) return false;
            IUnitVisualInfo unitInfo = unit.VisualInfo;
            UnitView view = unit.View;
            // Gathers the damage-prediction targets of every active ability from the unit's
            // current tile, then keeps only those not owned by the current player.
            var validTargets = unitInfo.ActiveAbilities.SelectMany((ability) => {
                return unitInfo.GetDamagePredictionTargets(ability, unit.Base.CurrentTile);
            }).Where((kvp) => kvp.Key.Owner != this.CurrentPlayer);
            // A living unit can act if it still has its action and either has a target now or has
            // not moved yet. Example: a unit that has moved, still has its action and has no enemy
            // in reach returns false.
            if ((validTargets.Count() > 0 && view.HasAction()) || (!view.HasMoved() && view.HasAction())) {
                return true;
            }
            return false;
        }

        protected void GoToControlFirstAliveUnitWithAction() {
            var humanPlayer = this.executor.GetCurrentPlayer() as Human;
            if (humanPlayer != null) {
                // Scans from the last unit to the first, so the highest-index unit that can act is
                // chosen. If no unit can act, or the current player is not Human, it falls through
                // to NoUnitSelectedState.
                for (int i = humanPlayer.Units.Count - 1; i >= 0; i--) {
                    BaseUnit unit = humanPlayer.Units[i] as BaseUnit;
                    IUnit theUnit = this.executor.GetUnit(unit);
                    if (UnitCanDoAction(theUnit)) {
                        this.stateMachine.GoToControlSelectedUnitState(this.executor.GetUnit(unit));
                        return;
                    }
                }
            }
            this.stateMachine.GoToNoUnitSelectedState();
        }

        /// <summary>
        /// The executor's AutoSelectNextUnit setting decides between selecting another unit and
        /// clearing the selection.
        /// </summary>
        protected void UnitActionsFinished() {
            if (this.executor.AutoSelectNextUnit) {
                this.GoToControlFirstAliveUnitWithAction();
            } else {
                this.stateMachine.GoToNoUnitSelectedState();
            }
        }

        /// <summary>
        /// Moveable tiles appear only before the unit has moved, but Rush tiles are handled either
        /// way: they are taken out of the Moveable overlay and shown as ExtendedMovement. The
        /// except tile is removed from both overlays.
        /// </summary>
        protected void ShowMovementTiles(IUnit unit, ITile except = null) {
            if (!unit.View.HasMoved()) {
                executor.ShowOverlays(unit.VisualInfo.MovementTiles, TileViewOverlay.Moveable);
            }
            if(except != null) {
                executor.HideOverlays(Enumerable.Repeat(except, 1), TileViewOverlay.Moveable);
            }
            var rushAbility = unit.Base.PassiveAbilities.FirstOrDefault((ability) => ability is RushAbility) as RushAbility;
            if(rushAbility != null) {
                var dashTiles = rushAbility.ExtendedReachTiles();
                executor.HideOverlays(dashTiles, TileViewOverlay.Moveable);
                executor.ShowOverlays(dashTiles, TileViewOverlay.ExtendedMovement);
                if(except != null) {
                    executor.HideOverlays(Enumerable.Repeat(except, 1), TileViewOverlay.ExtendedMovement);
                }
            }
        }

        protected void HideMovementTiles() {
            executor.HideAllOverlaysOfType(TileViewOverlay.Moveable);
            executor.HideAllOverlaysOfType(TileViewOverlay.ExtendedMovement);
        }

        /// <summary>
        /// The default handlers return the parent's answer, or false for a state without a parent.
        /// An override that returns without calling base stops the bubbling.
        /// </summary>
        public virtual bool TappedOwnUnit(IUnit unit) {
            if(Parent != null) {
                return Parent.TappedOwnUnit(unit);
            }
            return false;
        }

        public virtual bool TappedEnemyUnit(IUnit unit) {
            if (Parent != null) {
                return Parent.TappedEnemyUnit(unit);
            }
            return false;
        }

        public virtual bool TappedEmptyTile(ITile tile) {
            if (Parent != null) {
                return Parent.TappedEmptyTile(tile);
            }
            return false;
        }

        public virtual bool TappedOutsideBattlefield() {
            if (Parent != null) {
                return Parent.TappedOutsideBattlefield();
            }
            return false;
        }

        public virtual bool TappedAbility(IAbility ability) {
            if (Parent != null) {
                return Parent.TappedAbility(ability);
            }
            return false;
        }

        public virtual bool TappedPortrait(IUnit unit) {
            if (Parent != null) {
                return Parent.TappedPortrait(unit);
            }
            return false;
        }

        public virtual bool HandleSelectedPlacementPortrait(IUnit unit) {
            if (Parent != null) {
                return Parent.HandleSelectedPlacementPortrait(unit);
            }
            return false;
        }

        public virtual bool TurnChanged(BaseHeroPlayer player) {
            if (Parent != null) {
                return Parent.TurnChanged(player);
            }
            return false;
        }

        public virtual bool TappedEnvironmentUnit(IUnit unit) {
            if (Parent != null) {
                return Parent.TappedEnvironmentUnit(unit);
            }
            return false;
        }
    }
}
