/*
 * Controls one selected unit owned by the player. Setup shifts the old selection into
 * prevSelected, and DeselectPreviouslySelectedUnit hides that unit's visuals only when the
 * selection really changed. Entry closes the owner's inspection, shows the selection visuals, and
 * forwards a unit that can still act straight into AbilityWithUnitTargetState with its attack
 * chosen. Ability taps pick the next targeting state by ability type. Tapping empty ground or
 * outside the board returns to NoUnitSelectedState.
 */
namespace BattleView.UIStateMachine.States
{
	using BattleLogic;
	using BattleLogic.Abilities;
	using BattleLogic.Tiles;

	using BattleExtension;
	using BattleView;

	public class ControlSelectedUnitState : BaseBattleUIState
	{
		private IUnit selectedUnit;
		private IUnit prevSelected;

		public ControlSelectedUnitState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base (stateMachine, executor, parent)
		{

		}

		public void Setup(IUnit unit)
		{
			// Setup must run before entry so the outgoing unit is still known when it is
			// deselected.
			prevSelected = selectedUnit;
			selectedUnit = unit;
		}

		private void DeselectPreviouslySelectedUnit()
		{
			if (prevSelected != null)
			{
				// Reselecting a unit with the same Base keeps its visuals. A null selectedUnit, as
				// set by OnExit, always counts as a change.
				if (selectedUnit == null || prevSelected.Base != selectedUnit.Base)
				{
					if(prevSelected.Base != null)
					{
						executor.DeselectBattlefieldUnit();
						executor.HideAbilityBar(prevSelected.Base.Owner);
						executor.HideUnitBattlefieldSelection(prevSelected);
						executor.HideDecimates();
						executor.HideOutline(OutlineType.AreaOfEffect);
						// Clears the old unit's pending move so it does not carry over.
						prevSelected.View.PendingMovementTile = null;

						prevSelected = null;
					}
				}
			}
		}

		public override void OnEntry(bool isReentry)
		{
			DebugLog.Debug("ControlSelectedUnitState: OnEntry({0})", isReentry);
			if (selectedUnit == null || selectedUnit.Base == null)
			{
				stateMachine.GoToNoUnitSelectedState();
				return;
			}
			// Only one unit can have an inspection popup open per player
			this.RootState.DeselectInspectedUnitOf(selectedUnit.Base.Owner);

			// On a fresh entry OnExit has already deselected the previous unit, so this step is
			// needed only on reentry.
			if(isReentry)
			{
				DeselectPreviouslySelectedUnit();
			}

			executor.SelectUnitPortrait(selectedUnit);			
			executor.ShowUnitBattlefieldSelection(selectedUnit);
			executor.ShowDecimates(selectedUnit.Base);
			executor.ShowOutline(selectedUnit.VisualInfo.BattlefieldControlTiles, OutlineType.AreaOfEffect);
			if(selectedUnit.View.HasAction())
			{
				// If the unit has no AttackAbility, the current ability becomes null and the state
				// stays here without a target preview.
				selectedUnit.View.SetCurrentAbility(selectedUnit.Base.Abilities.Find( (ability) => ability is AttackAbility ));
				if(selectedUnit.View.GetCurrentAbility() != null)
				{
					executor.ShowAbilityBar(selectedUnit, true);
					stateMachine.GoToAbilityWithUnitTargetState(selectedUnit);
				}
			}
		}

		public override void OnExit()
		{
			DebugLog.Debug("ControlSelectedUnitState: OnExit()");
			// Moving the unit to prevSelected and nulling selectedUnit makes the deselect below
			// treat it as a change.
			prevSelected = selectedUnit;
			selectedUnit = null;
		// Now deselect
			DeselectPreviouslySelectedUnit();
		}

		public override bool TappedEmptyTile (ITile tile)
		{
			// The base result is ignored. Any empty-tile tap ends the selection and is reported as
			// handled.
			base.TappedEmptyTile(tile);
			stateMachine.GoToNoUnitSelectedState();
			return true;
		}

		public override bool TappedOutsideBattlefield ()
		{
			stateMachine.GoToNoUnitSelectedState();
			return base.TappedOutsideBattlefield ();
		}
		public override bool TappedOwnUnit(IUnit unit)
		{
			// Tapping the already selected unit changes nothing except hiding the turn indicator.
			if(selectedUnit.Base != unit.Base)
			{
				executor.ShowTerrainTooltip(unit.Base.CurrentTile);
				stateMachine.GoToControlSelectedUnitState(unit);
			}
			executor.HideTurnIndicator();
			return true;
		}

		public override bool TappedPortrait(IUnit unit)
		{
			if(unit.Base.Owner is Human && unit.Base.Owner == CurrentPlayer)
			{
				// Is a popup active currently?
				bool isPopupOpen = executor.IsInfoPopupActive(unit.Base.Owner);
				bool differentUnit = false;
				if(selectedUnit == null || unit.Base != selectedUnit.Base)
				{
					differentUnit = true;
				}

				bool result = TappedOwnUnit(unit);
				// The popup stays open only if it was open and a different unit was tapped.
				// Tapping the same portrait, or tapping while it is closed, hides it.
				if(isPopupOpen && differentUnit != false)
				{
					// If new unit, stay open
					executor.ShowInfoPopup(unit);
				}
				else
				{
					// If same unit, hide
					executor.HideInfoPopup(unit.Base.Owner);
				}

				return result;
			}
			return base.TappedPortrait(unit);
		}

		public override bool TappedAbility(IAbility ability)
		{
			selectedUnit.View.SetCurrentAbility(ability);
			executor.SetActiveAbilityOfBar(ability, CurrentPlayer);
			// Unit-targeted, area-around-self and tile-targeted abilities each have their own
			// state. Any other ability only clears the confirm overlays and stays here.
			if(IsAbilityWithUnitTargetState(ability))
			{
				stateMachine.GoToAbilityWithUnitTargetState(selectedUnit);
			}
			else if(ability is Nova || ability is FuriousWhirlwindAbility)
			{
				stateMachine.GoToNovaSelectedState(selectedUnit);
			}
			else if(ability is RainOfFire || ability is TreeOfHealingAbility || ability is TreeOfCorruptionAbility)			
			{
				stateMachine.GoToAbilityWithTileTargetState(selectedUnit);
			}
			else
			{
				executor.HideAllOverlaysOfType(TileViewOverlay.InteractableConfirm);
			}
			return true;
		}

		/// <summary>
		/// Only abilities listed here reach the unit-target state. An unlisted unit-targeted
		/// ability falls to the overlay-clearing branch.
		/// </summary>
		private bool IsAbilityWithUnitTargetState(IAbility ability)
		{

			return ability is AttackAbility || ability is LanceDance || ability is PushBack ||
					ability is Retribution || ability is DualShot || ability is CripplingShotAbility || 
					ability is MonsterSlayerAbility || ability is LockAbility || ability is DevourAbility || 
					ability is SlamAbility || ability is DeviousStrikeAbility || ability is WeaknessAbility;
		}
	}
}
