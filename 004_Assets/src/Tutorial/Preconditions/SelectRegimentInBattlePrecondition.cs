using UnityEngine;

using BattleExtension;
using BattleExtension.Enumerations;
using BattleLogic.Units;


namespace Tutorial.Preconditions {
	/// <summary>
	/// Select one of the player's units of a given type in battle at tutorial start.
	/// </summary>
	public class SelectRegimentInBattlePrecondition :ITutorialPrecondition {

		private UnitTypes _unitType;
		private int _index;
		private bool _failed;

		/// <summary>
		/// Sets a unit of the player to be selected at the start of the tutorial step.
		/// </summary>
		/// <param name="unitType">Type of the unit.</param>
		/// <param name="index">Which of the player's units of that type (counted from 0).</param>
		public SelectRegimentInBattlePrecondition (UnitTypes unitType, int index) {
			_unitType = unitType;
			_index = index;
			_failed = false;
		}

		/// <summary>
		/// Apply this instance to its full extent.
		/// </summary>
		public void Apply () {
			GameObject go = GameObject.Find("BattleRunner");
			BattleRunnerView view = go != null ? go.GetComponent<BattleRunnerView>() : null;
			if(view != null) {
				int index = 0;
				foreach(BaseUnit unit in view.BattleRunner.AllActiveUnits()) {
					// Short-circuit evaluation means index only counts the player's units of the
					// requested type. So _index 1 selects the second such unit in AllActiveUnits
					// order.
					if(unit.Owner is Human && view.GetUnitView(unit).GetUnitType() == _unitType && index++ == _index) {
						view.BattleUIStateMachine.TappedOwnUnit(view.GetUnit(unit));
						return;
					}
				}
			}
			// Reached when the battle runner or its view is missing, or when fewer than _index + 1
			// matching units exist.
			_failed = true;
		}

		/// <summary>
		/// Revert this instance to its full extent.
		/// </summary>
		public void Revert () {
		}

		/// <summary>
		/// Indicates that this instance could not be applied.
		/// </summary>
		/// <returns>Returns true, if it failed, else false.</returns>
		public bool Failed() {
			return _failed;
		}
	}
}
