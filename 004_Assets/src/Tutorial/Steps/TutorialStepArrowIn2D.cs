using System;

using BattleLogic.Tiles;

using Tutorial.Views;

namespace Tutorial.Steps {
	/// <summary>
	/// Tutorial step to attach arrows to gameObjects which are only visible in the menu UI.
	/// </summary>
	public class TutorialStepArrowIn2D : ATutorialStepArrow {

		/// <summary>
		/// Adds nothing to the base step. The type only marks that the arrow targets are menu UI
		/// objects.
		/// </summary>
		public TutorialStepArrowIn2D(string id, bool isSavePoint, TutorialArrowHolder arrow, Func<string[]> attachableNames, string text, bool showBlockedInteractionIndicator, MessageBoxPosition position) 
			: base(id, isSavePoint, arrow, attachableNames, text, showBlockedInteractionIndicator ,position) {
		}
	}
}
