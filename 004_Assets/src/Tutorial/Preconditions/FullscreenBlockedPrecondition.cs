using System;
using System.Collections.Generic;

using UnityEngine;

using BattleLogic.Coordinates;
using Tutorial.Configuration;


namespace Tutorial.Preconditions {
	/// <summary>
	/// Precondition that covers the screen with a blocker for the duration of the tutorial step. A tap on the blocker
	/// is reported to the tutorial as a given game action. A given button stays open (lifted above the blocker), and
	/// so do given battle tiles, a tap on one of them is reported as another game action.
	/// </summary>
	public class FullscreenBlockedPrecondition : ITutorialPrecondition {

		private const string BLOCKER_NAME = "FullscreenBlockerView";

		private TutorialGameAction _action;
		private string _actionId;
		private string _buttonName;
		private Func<IEnumerable<AxialCoord>> _tiles;
		private TutorialGameAction _tileAction;
		private string _tileActionId;
		private List<string> _tileNames;
		private GameObject _blockerGo;
		private UIPanel _buttonPanel;
		private bool _failed;

		/// <summary>
		/// Blocks the whole screen, but for the button of the given name (if any).
		/// </summary>
		/// <param name="action">Game action reported for a tap on the blocker.</param>
		/// <param name="actionId">Id reported with it.</param>
		/// <param name="buttonName">Name of the button that stays open.</param>
		public FullscreenBlockedPrecondition(TutorialGameAction action, string actionId = null, string buttonName = null) {
			_action = action;
			_actionId = actionId;
			_buttonName = buttonName;
		}

		/// <summary>
		/// Blocks the whole screen, but for the given battle tiles.
		/// </summary>
		/// <param name="action">Game action reported for a tap on the blocker.</param>
		/// <param name="actionId">Id reported with it.</param>
		/// <param name="tiles">Gives the tiles that stay open when the step starts.</param>
		/// <param name="tileAction">Game action reported for a tap on an open tile.</param>
		/// <param name="tileActionId">Id reported with it.</param>
		public FullscreenBlockedPrecondition(TutorialGameAction action, string actionId, Func<IEnumerable<AxialCoord>> tiles, TutorialGameAction tileAction = TutorialGameAction.SelectTile, string tileActionId = null)
			: this(action, actionId) {
			_tiles = tiles;
			_tileAction = tileAction;
			_tileActionId = tileActionId;
		}

		/// <summary>
		/// Apply this instance to its full extent.
		/// </summary>
		public void Apply() {
			// The blocker goes up first, so it stays up even when the button is missing; Revert
			// still removes it.
			_blockerGo = UiUtils.DuplicateIntoUIRoot(ResourcesManager.Instance.Load(LoadingConstants.FULLSCREEN_BLOCKERVIEW) as GameObject);
			_blockerGo.name = BLOCKER_NAME;
			// Named so it can be found by this name.
			_blockerGo.GetComponent<FullscreenBlockerView>().OnBlockedTap = () => Report(_action, _actionId);

			if(!string.IsNullOrEmpty(_buttonName)) {
				GameObject buttonGo = GameObject.Find(_buttonName);
				if(buttonGo == null) {
					_failed = true;
					DebugLog.Warning("Tutorial precondition element was not found : {0}", _buttonName);
					return;
				}
				UIPanel blockerPanel = _blockerGo.GetComponent<UIPanel>();
				// A new panel one above the blocker's depth lifts the button: blocker depth 10
				// gives 11, no blocker panel gives 1.
				_buttonPanel = buttonGo.AddComponent<UIPanel>();
				_buttonPanel.depth = (blockerPanel != null ? blockerPanel.depth : 0) + 1;
			}

			if(_tiles != null) {
				_tileNames = new List<string>();
				// Tiles are read when the step starts, not when it is configured.
				foreach(AxialCoord tile in _tiles()) {
					_tileNames.Add(ATutorialBatchConfig.TileAt(tile.X, tile.Y));
				}
				// Listens to every UI click; only names of open tiles are reported.
				UICamera.onClick += HandleClick;
			}
		}

		/// <summary>
		/// Revert this instance.
		/// </summary>
		public void Revert() {
			if(_tileNames != null) {
				// Unhooked before the names are cleared, since HandleClick reads them.
				UICamera.onClick -= HandleClick;
				_tileNames = null;
			}
			if(_buttonPanel != null) {
				// Destroys only the added panel component, not the button.
				GameObject.Destroy(_buttonPanel);
				_buttonPanel = null;
			}
			if(_blockerGo != null) {
				GameObject.Destroy(_blockerGo);
				_blockerGo = null;
			}
		}

		/// <summary>
		/// Indicates that this instance could not be applied.
		/// </summary>
		/// <returns>Returns true, if it failed, else false.</returns>
		public bool Failed() {
			return _failed;
		}

		private void HandleClick(GameObject go) {
			// Tiles are matched by the collision object's name from TileAt.
			if(_tileNames.Contains(go.name)) {
				Report(_tileAction, _tileActionId);
			}
		}

		private static void Report(TutorialGameAction action, string id) {
			GameFlowManager._TutorialController.HandleTutorialGameAction(action, id);
		}
	}
}
