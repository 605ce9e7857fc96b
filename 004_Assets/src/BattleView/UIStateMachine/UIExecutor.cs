/*
 * Implements IUIExecutor by forwarding each UI command from the battle states to the object that
 * owns that visual. battleHud handles the placement HUD, portraits, ability bars, info popups and
 * tooltips. battle3dUi handles tile outlines, overlays and the battlefield selection. unitViews
 * handles damage predictions and decimate icons. runnerView carries moves, attacks and unit or
 * player lookups, and runner supplies the board and the player list. Selecting or deselecting a
 * battlefield unit also updates the tutorial controller when one is present.
 */
using System.Collections.Generic;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleExtensions.Runner;
using BattleLogic.Abilities;
using System.Linq;
using UnityEngine;
using Tutorial;

namespace BattleView.UIStateMachine
{
    public class UIExecutor : IUIExecutor
    {
        UnitViewsController unitViews;
        BattleRunner runner;
        IBattleObjectSelection battle3dUi;
        IBattleHud battleHud;
        IBattleRunnerView runnerView;
        public bool AutoSelectNextUnit { get; set; }
        /// <summary>
        /// May be null. The selection methods check it before writing SelectedUnit.
        /// </summary>
        TutorialController tutorial;

        /// <summary>
        /// Only stores references. Every forwarding method assumes the matching collaborator was
        /// passed in non-null, except tutorial.
        /// </summary>
        public UIExecutor(UnitViewsController unitViews, BattleRunner runner, IBattleObjectSelection battle3dUi,
                          IBattleHud battleHud, IBattleRunnerView battleRunnerView, TutorialController tutorial)
        {
            this.unitViews = unitViews;
            this.runner = runner;
            this.battle3dUi = battle3dUi;
            this.battleHud = battleHud;
            this.runnerView = battleRunnerView;
            this.tutorial = tutorial;
        }

        #region IUIExecutor implementation

        public void ShowUnitPlacementHud()
        {
            this.battleHud.ShowUnitPlacementHud();
        }

        public void HideUnitPlacementHud()
        {
            this.battleHud.HideUnitPlacementHud();
        }

        public void ShowUnitPlacementTiles()
        {

        }

        public void HideUnitPlacementTiles()
        {

        }

        public void MarkUnitPlaced(SimpleRanged unit)
        {

        }

        public void UnmarkUnitPlaced(SimpleRanged unit)
        {

        }

        public void SelectPlacementUnitPortrait(SimpleRanged unit)
        {

        }

        public void ShowDamagePredictions(BaseUnit unit, ITile casterTile, IActiveAbility ability)
        {
			// Hands the caster, the tile it would act from and the ability to UnitViewsController,
			// which colors each target's prediction.
			this.unitViews.ShowDamagePredictions(unit, casterTile, ability);
        }

        public void HideDamagePredictions()
        {
			this.unitViews.HideDamageEstimates();
        }

        public void ShowDecimates(SimpleRanged attacker)
        {
            unitViews.ShowDecimates (attacker);
        }

        public void HideDecimates()
        {
            unitViews.HideDecimates ();
        }

        public void ShowAreaOfAbility(ITile castingPoint, IAbility ability)
        {
            // Starts as an empty list, so an ability matching neither branch draws an empty
            // area-of-effect outline.
            IEnumerable<ITile> tilesToShow = new List<ITile>();
            // This branch is tested first, so these abilities use AffectedTiles even if they also
            // implement ITileTargeatable.
            if(ability is Nova || ability is FuriousWhirlwindAbility) {
				tilesToShow = (ability as Nova).AffectedTiles(castingPoint, runner.GetBoard());
            } else if(ability is ITileTargeatable) {
                // Targets are computed from the given casting point on the current board, not from
                // the caster's own tile.
                tilesToShow = (ability as ITileTargeatable).TargetsFrom(castingPoint, runner.GetBoard());
            }
            battle3dUi.DisplayOutline(OutlineType.AreaOfEffect, tilesToShow);
        }

        public void HideAreaOfAbility()
        {
            battle3dUi.HideOutline(OutlineType.AreaOfEffect);
        }

        public void ShowOutline(IEnumerable<ITile> tiles, OutlineType outlineType)
        {
            battle3dUi.DisplayOutline(outlineType, tiles);
        }

        public void HideOutline(OutlineType outlineType)
        {
            battle3dUi.HideOutline(outlineType);
        }

        public void HideAllOutlines()
        {
            battle3dUi.HideAllOutlines();
        }

        public void ShowOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType)
        {
            battle3dUi.ShowOverlays(tiles, overlayType);
        }

        public void HideOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType)
        {
            battle3dUi.HideOverlays(tiles, overlayType);
        }

        public void HideAllOverlaysOfType(TileViewOverlay overlayType)
        {
            // Clears one overlay type everywhere, without needing the tile list used to show it.
            battle3dUi.DisableAllOverlaysOfType(overlayType);
        }

        public void HideAllOverlays()
        {
            battle3dUi.HideAllOverlays();
        }

        public void SelectUnitPortrait(IUnit unit)
        {
            battleHud.SelectUnitPortrait(unit);
        }

        public void DeselectUnitPortrait(IUnit unit)
        {
            battleHud.DeselectUnitPortrait(unit);
        }

        public void DeselectAllUnitPortraits()
        {
            battleHud.DeselectAllUnitPortraits();
        }

        public void DeselectUnitPortraitsOfPlayer(BaseHeroPlayer player)
        {
            // Clears only the given player's portraits, leaving the other side's selection intact.
            battleHud.DeselectUnitPortraitsOfPlayer(player);
        }

        public void SelectUnitsSetupPortrait(IUnit unit)
        {
            battleHud.SelecteUnitsSetupPortrait(unit);
        }

        /// <summary>
        /// The tutorial is told about the selection even when the unit has no view. The highlight
        /// itself needs View to be non-null.
        /// </summary>
        public void ShowUnitBattlefieldSelection(IUnit unit)
        {
            if(tutorial != null) {
                tutorial.SelectedUnit = unit;
            }

            if(unit.View != null) {
                unit.View.Select ();
            }
        }

        /// <summary>
        /// Clears the tutorial's selection whichever unit is passed, then removes the highlight if
        /// the unit has a view.
        /// </summary>
        public void HideUnitBattlefieldSelection(IUnit unit)
        {
            if(tutorial != null) {
                tutorial.SelectedUnit = null;
            }

            if(unit.View != null) {
                unit.View.Deselect ();
            }
        }

        public void DeselectBattlefieldUnit()
        {
			battle3dUi.UnselectUnit();
        }

        public void ShowAbilityBar(IUnit selectedUnit, bool showPassives = false)
        {
            battleHud.ShowAbilityBar(selectedUnit, showPassives);
        }

		public void HideAbilityBar (BaseHeroPlayer player)
		{
			battleHud.HideAbilityBar (player);
		}

        public void HideInfoPopups()
        {
            battleHud.HideInfoPopups();
        }

        public void HideInfoPopup(BaseHeroPlayer owner)
        {
            battleHud.HideInfoPopup(owner);
        }

        public void HideAllAbilityBars()
        {
            // Goes through every player the runner knows, so the bars of both sides are hidden in
            // one call.
            var players = runner.GetPlayers();
            foreach(var player in players) {
                battleHud.HideAbilityBar(player);
            }
        }

        public void SetActiveAbilityOfBar(IAbility ability, BaseHeroPlayer player)
        {
            battleHud.SetActiveAbilityOfBar(ability, player);
        }

        public void AttackTarget(IUnit attacker, ITile currentTile)
        {
            // The attacker is passed down as its BaseUnit, while Move and MoveAttack pass the
            // IUnit wrapper.
            runnerView.AttackTarget(attacker.Base, currentTile);
        }

        public void Move(IUnit selectedUnit, ITile pendingMovementTile)
        {
            runnerView.MoveUnit(selectedUnit, pendingMovementTile);
        }

        public void MoveAttack(IUnit selectedUnit, ITile pendingMovementTile, ITile attackTile)
        {
            runnerView.MoveAttack(selectedUnit, pendingMovementTile, attackTile);
        }
            
        public void RefreshInfoPopups()
        {
            battleHud.RefreshInfoPopups();
        }

        public void ShowTerrainTooltip(ITile tile)
        {
            // A null tile is ignored, so callers can pass unit.Base.CurrentTile for a unit that
            // has no tile.
            if(tile != null) {
                battleHud.ShowTerrainTooltip(tile);
            }
        }

        public void ShowEnvironmentUnitToolTip(IUnit unit)
        {
            // Null units are ignored in the same way as null tiles above.
            if(unit != null) {
                battleHud.ShowEnvironmentUnitToolTip(unit);
            }
        }

        #endregion

        /// <summary>
        /// Converts a logic unit into its IUnit wrapper through the runner view.
        /// </summary>
        public IUnit GetUnit(BaseUnit unit)
        {
            return runnerView.GetUnit(unit);
        }

        public BaseHeroPlayer GetCurrentPlayer()
        {
            // Reads the current player live from the runner view on each call.
            return runnerView.CurrentPlayer;
        }

        public void HideTurnIndicator()
        {
            battleHud.HideTurnIndicator();
        }

        public bool IsInfoPopupActive(BaseHeroPlayer player)
        {
            // Lets a state ask whether a player's info popup is open before deciding to show or
            // refresh it.
            return battleHud.IsInfoPopupActive(player);
        }

        public void ShowInfoPopup(IUnit unit)
        {
            battleHud.ShowInfoPopup(unit);
        }
    }
}
