/*
 * Tracks at most one inspected unit, own or enemy, with no control over it. Unit and portrait taps
 * select a unit whose Base differs and draw its zone-of-terror and battlefield-control outlines.
 * Empty-tile taps, taps outside the board and turn changes clear the inspection. Empty-tile and
 * outside taps report unhandled when nothing is inspected. Portrait taps also toggle the owner's
 * info popup.
 */
namespace BattleView.UIStateMachine.States
{
	using BattleLogic;
	using BattleLogic.Abilities;

	using BattleView;

	public class InspectUnitState : BaseBattleUIState
	{
		private IUnit inspectedUnit;
		public InspectUnitState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base (stateMachine, executor, parent)
		{
		}

		public override void OnEntry(bool isReentry)
		{
		}

		public override void OnExit()
		{
		}

		/// <summary>
		/// Deselects the inspected unit
		/// </summary>
		public void DeselectInspectedUnit()
		{
			if(inspectedUnit != null)
			{
				HideUnitZoneOfTerror();
				executor.HideAbilityBar(inspectedUnit.Base.Owner);
				executor.HideUnitBattlefieldSelection(inspectedUnit);
				executor.DeselectUnitPortrait(inspectedUnit);
				inspectedUnit = null;
			}
		}

		private void SelectInspectedUnit(IUnit unit)
		{
			// A null unit is ignored, and a unit with the same Base as the inspected one is not
			// selected again.
			if ((inspectedUnit == null && unit != null) || (inspectedUnit != null && unit != null && inspectedUnit.Base != unit.Base))
			{
				// The old unit's outlines, ability bar and portrait must be hidden before the
				// field is overwritten, or they would stay drawn.
				DeselectInspectedUnit();

				inspectedUnit = unit;
				executor.ShowAbilityBar(inspectedUnit, true);
				executor.ShowUnitBattlefieldSelection(inspectedUnit);
				executor.SelectUnitPortrait(inspectedUnit);
			}
		}

		private void ShowUnitZoneOfTerror()
		{
			if (inspectedUnit != null)
			{
				executor.ShowOutline(inspectedUnit.VisualInfo.ZoneOfTerror, OutlineType.Enemy);
				executor.ShowOutline(inspectedUnit.VisualInfo.BattlefieldControlTiles, OutlineType.AreaOfEffect);
			}
		}

		private void HideUnitZoneOfTerror()
		{
			executor.HideOutline(OutlineType.Enemy);
			executor.HideOutline(OutlineType.AreaOfEffect);
		}

		/// <summary>
		/// Parent tried to forward TappedOwnUnit to us. The event was unused by both parent states, so we want to end up here.
		/// </summary>
		public override bool TappedOwnUnit (IUnit unit)
		{
			executor.ShowTerrainTooltip(unit.Base.CurrentTile);
			SelectInspectedUnit(unit);
			// The outlines are redrawn on every tap, even when the same unit is tapped again.
			ShowUnitZoneOfTerror();
			return true;
		}

		public override bool TappedEnemyUnit (IUnit unit)
		{
			executor.ShowTerrainTooltip(unit.Base.CurrentTile);
			SelectInspectedUnit(unit);
			ShowUnitZoneOfTerror();
			return true;
		}

		public override bool TappedEmptyTile (BattleLogic.Tiles.ITile tile)
		{
			executor.ShowTerrainTooltip(tile);
			if(inspectedUnit != null)
			{
				DeselectInspectedUnit();
				return true;
			}
			// Returns false when nothing was inspected, so the tap is reported as unhandled.
			return false;
		}

		public override bool TappedOutsideBattlefield ()
		{
			if(inspectedUnit != null)
			{
				DeselectInspectedUnit();
				return true;
			}
			return false;
		}

		public override bool TappedPortrait (IUnit unit)
		{
			// Is a popup active currently?
			bool isPopupOpen = executor.IsInfoPopupActive(unit.Base.Owner);
			bool differentUnit = false;
			if(inspectedUnit == null || unit.Base != inspectedUnit.Base)
			{
				differentUnit = true;
			}

			SelectInspectedUnit(unit);
			ShowUnitZoneOfTerror();
			// If unit changed, keep it open
			if(isPopupOpen && differentUnit != false)
			{
				executor.ShowInfoPopup(unit);
			}
			else
			{
				// If we tapped the same unit twice in a row, or the popup was closed, hide it
				executor.HideInfoPopup(unit.Base.Owner);
			}
			return true;
		}

		public override bool TurnChanged (BaseHeroPlayer player)
		{
			// Any turn change ends the inspection, whichever player's turn begins.
			DeselectInspectedUnit();
			return true;
		}
	}
}
