/*
 * Lets the player aim a tile-targeted ability for the unit given to Setup, using two taps. The
 * first tap on a valid tile marks it and previews the area and damage from there; a second tap on
 * the same tile fires. Valid tiles come from the unit's precomputed AttackableTargets for its
 * current ability and current tile. A tap on any non-target tile shows a feedback message and
 * returns to NoUnitSelectedState. OnExit removes the overlays shown here and restores the movement
 * tiles.
 */
using BattleLogic;
using BattleLogic.Tiles;
using System.Collections.Generic;
using HeroLinq;
using BattleView.UIStateMachine.States;
using BattleExtension;
using BattleLogic.Abilities;

namespace BattleView.UIStateMachine.States
{
    public class AbilityWithTileTargetState : BaseBattleUIState
    {
        IUnit selectedUnit;
        /// <summary>
        /// The tile tapped once and awaiting a second tap; it is null when nothing is pending.
        /// </summary>
        ITile confirmTile;
        Board board;

        public AbilityWithTileTargetState(IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent, Board board) : base(stateMachine, executor, parent) {
            this.board = board;
        }

        public void Setup(IUnit unit) {
            this.selectedUnit = unit;
        }

        public override void OnEntry(bool isReentry) {
            // A reentry does not run OnExit first, so any pending confirmation is cleared here.
            if (isReentry) {
                DeselectPreviousConfirmation();
            }
            DebugLog.Debug("AbilityWithTileTargetState: OnEntry({0})", isReentry);
            IAbility ability = this.selectedUnit.View.GetCurrentAbility();
            if(ability is IActiveAbility) {
                this.executor.ShowDamagePredictions(this.selectedUnit.Base, this.selectedUnit.Base.CurrentTile, this.selectedUnit.View.GetCurrentAbility() as IActiveAbility);
            }
            // TreeOfHealingAbility uses the CastFriendly overlay and the other two use Control;
            // any other ability gets no target overlay.
            if (ability is RainOfFire) {
                this.ShowCurrentAbilityTargets(this.selectedUnit, this.selectedUnit.Base.CurrentTile, TileViewOverlay.Control);
            }
            else if (ability is TreeOfHealingAbility) {
                this.ShowCurrentAbilityTargets(this.selectedUnit, this.selectedUnit.Base.CurrentTile, TileViewOverlay.CastFriendly);
            }
            else if (ability is TreeOfCorruptionAbility) {
                this.ShowCurrentAbilityTargets(this.selectedUnit, this.selectedUnit.Base.CurrentTile, TileViewOverlay.Control);
            }
            this.HideMovementTiles();
        }

        public override void OnExit() {
            DebugLog.Debug("AbilityWithTileTargetState: OnExit()");
            this.executor.HideDamagePredictions();
            HideAbilityTargets(TileViewOverlay.Control);
            HideAbilityTargets(TileViewOverlay.CastFriendly);
            this.ShowMovementTiles(this.selectedUnit);
            DeselectPreviousConfirmation();
        }

        /// <summary>
        /// A tap on a unit is treated as a tap on the tile it stands on.
        /// </summary>
        public override bool TappedEnvironmentUnit(IUnit unit) {
            return TappedEmptyTile(unit.Base.CurrentTile);
        }

        public override bool TappedEnemyUnit(IUnit enemy) {
            return TappedEmptyTile(enemy.Base.CurrentTile);
        }

		public override bool TappedEmptyTile (ITile tile) {
            executor.ShowTerrainTooltip(tile);
            IEnumerable<ITile> targets = GetAbilityTileTargetsFrom(this.selectedUnit.Base.CurrentTile, this.selectedUnit.VisualInfo, this.selectedUnit.View.GetCurrentAbility());

            bool hit = targets.Contains(tile);
			
			if (hit) {
				// A second tap on the pending tile fires the ability. A tap on a different valid
				// tile moves the pending mark instead of attacking.
				if (tile == confirmTile) {
					this.ConfirmAttack ();
				} else {
					this.DeselectPreviousConfirmation();
					this.confirmTile = tile;
					// The outline is the ability's area around the chosen tile on the board; for
					// any ability outside these three it stays null.
					IEnumerable<ITile> outline = null;
					if(selectedUnit.View.GetCurrentAbility() is RainOfFire) {
						outline = (selectedUnit.View.GetCurrentAbility() as RainOfFire).TargetsFrom(confirmTile, board);
					}
					else if(selectedUnit.View.GetCurrentAbility() is TreeOfHealingAbility) {
						outline = (selectedUnit.View.GetCurrentAbility() as TreeOfHealingAbility).TargetsFrom(confirmTile, board);
					}
					else if(selectedUnit.View.GetCurrentAbility() is TreeOfCorruptionAbility) {
						outline = (selectedUnit.View.GetCurrentAbility() as TreeOfCorruptionAbility).TargetsFrom(confirmTile, board);
					}
					executor.ShowOutline(outline, OutlineType.AreaOfEffect);
					this.executor.ShowDamagePredictions(this.selectedUnit.Base, this.confirmTile, this.selectedUnit.View.GetCurrentAbility() as IActiveAbility);
					this.executor.ShowOverlays(Enumerable.Repeat(this.confirmTile, 1), TileViewOverlay.TileTarget);
				}
				return true;
			}
			// Any tile missing from the target list ends aiming: the feedback rule is queued on
			// the unit's view, the queue is played, and the selection is dropped.
			BattleInfoText.Generators.AddRuleToQueue("Battle_Feedback_MoveToReachEnemy", selectedUnit.View.BITQueue);
			this.selectedUnit.View.StartQueue();
			this.stateMachine.GoToNoUnitSelectedState();
			return true;
		}

        /// <summary>
        /// Predictions are always hidden. The outline and TileTarget marker exist only while
        /// confirmTile is set, so they are removed only then.
        /// </summary>
        void DeselectPreviousConfirmation() {
            this.executor.HideDamagePredictions();
            if (this.confirmTile != null) {
                this.executor.HideOutline(OutlineType.AreaOfEffect);
                this.executor.HideOverlays(Enumerable.Repeat(confirmTile, 1), TileViewOverlay.TileTarget);
                this.confirmTile = null;
            }
        }

        /// <summary>
        /// UnitActionsFinished switches state, and the resulting OnExit clears the pending tile and
        /// the aiming overlays.
        /// </summary>
        void ConfirmAttack() {
			IUnit attacker = this.selectedUnit;
            ITile target = this.confirmTile;
			this.executor.AttackTarget(attacker, target);
        
            this.UnitActionsFinished();
        }

        void HideAbilityTargets(TileViewOverlay overlay) {
            executor.HideAllOverlaysOfType(overlay);
        }
    }
}
