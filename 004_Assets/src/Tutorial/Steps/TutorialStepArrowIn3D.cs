using System;

using BattleLogic.Tiles;

using Tutorial.Views;


namespace Tutorial.Steps {
	/// <summary>
	/// Tutorial step to attach arrows to gameObjects which are only visible in the 3d scene.
	/// </summary>
	public class TutorialStepArrowIn3D : ATutorialStepArrow {
		
		/// <summary>
		/// Adds nothing to the base step. The type only marks that the arrow targets live in the 3d
		/// scene.
		/// </summary>
		public TutorialStepArrowIn3D(string id, bool isSavePoint, TutorialArrowHolder arrow, Func<string[]> attachableNamesFunc, string text, bool showBlockedInteractionIndicator, MessageBoxPosition position) 
			: base(id, isSavePoint, arrow, attachableNamesFunc, text, showBlockedInteractionIndicator, position) {
		}
	}
}
