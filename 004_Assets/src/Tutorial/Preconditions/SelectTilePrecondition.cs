using UnityEngine;

using BattleExtensions.Runner;
using BattleLogic.Tiles;


namespace Tutorial.Preconditions {
	/// <summary>
	/// Select a given tile at tutorial start.
	/// </summary>
	public class SelectTilePrecondition :ITutorialPrecondition {

		private int tileX, tileY;
		private bool _failed;
		/// <summary>
		/// Sets a tile to be selected at the start of the tutorial step.
		/// </summary>
		/// <param name="tileX">x-Coordinate of the tile.</param>
		/// <param name="tileY">y-Coordinate of the tile.</param>
		public SelectTilePrecondition (int tileX, int tileY) {
			this.tileX = tileX;
			this.tileY = tileY;
			_failed = false;
		}
		
		/// <summary>
		/// Apply this instance to its full extent.
		/// </summary>
		public void Apply () {
			GameObject go = GameObject.Find("BattleRunner");
			if(go != null) {
				
				BattleRunnerView view = go.GetComponent<BattleRunnerView>();
				if(view != null) {
					BattleRunner runner = view.BattleRunner;
					ITile tile = runner.GetTile(tileX, tileY);
					// Selection goes through the same state machine entry as a player tapping an
					// empty tile.
					view.BattleUIStateMachine.TappedEmptyTile( tile );
				}
			}
			else {
				// Only a missing BattleRunner object counts as failure here. A found object
				// without a BattleRunnerView selects nothing and leaves Failed false.
				_failed = true;
			}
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
