/*
 * Wraps a TutorialStepArrowIn2dBuilder and forwards every call to it, returning this so calls can
 * be chained. The SetBlocking methods add preset combinations of a completion criterion and a
 * FullscreenBlockedPrecondition. The inner builder's lists only grow, so calling more than one
 * SetBlocking method stacks all of their criteria and preconditions. CreateAndAddToBatch must come
 * last, because that is when the step is built from everything set so far.
 */
using System.Linq;

using UnityEngine;

using Tutorial.Preconditions;
using Tutorial.Criterias;
using Tutorial.Views;

namespace Tutorial.Steps {
	/// <summary>
	/// Builder for a 2d tutorial step which automatically sets up optimal default criterias and preconditions for blocking tutorial steps.
	/// </summary>
	public class BlockingTutorialStepArrowIn2dBuilder {
		
		/// <summary>
		/// Holds all configuration. This class keeps no state of its own.
		/// </summary>
		private TutorialStepArrowIn2dBuilder innerBuilder;
		
		public BlockingTutorialStepArrowIn2dBuilder(string stepId, bool isSavePoint, TutorialArrowHolder arrow, string attachableName) {
			innerBuilder = new TutorialStepArrowIn2dBuilder(stepId, isSavePoint, arrow, attachableName);
		}
		
		public BlockingTutorialStepArrowIn2dBuilder SetText(string text) {
			innerBuilder.SetText(text);
			return this;
		}
		
		public BlockingTutorialStepArrowIn2dBuilder SetMessageBoxPosition(MessageBoxPosition position) {
			innerBuilder.SetMessageBoxPosition(position);
			return this;
		}
		
		public BlockingTutorialStepArrowIn2dBuilder SetShowBlockedInteractionIndicator(bool showBlockedInteractionIndicator) {
			innerBuilder.SetShowBlockedInteractionIndicator(showBlockedInteractionIndicator);
			return this;
		}
		
		public BlockingTutorialStepArrowIn2dBuilder AddPrecondition(ITutorialPrecondition precondition) {
			innerBuilder.AddPrecondition(precondition);
			return this;
		}
		
		/// <summary>
		/// Adds a criterion for any game action with an empty id, so any tap completes the step.
		/// The precondition passes only TutorialGameAction.Any and no exempt element.
		/// </summary>
		public BlockingTutorialStepArrowIn2dBuilder SetBlockingAnyTapSkipsIgnoringEverything() {
			innerBuilder.AddCriteriaGameAction(TutorialGameAction.Any, string.Empty)
				.
				AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any));
			return this;
		}
		
		/// <summary>
		/// Adds two completion criteria: any game action, or a click on buttonName. Whichever fires
		/// first finishes the step. The button name is also passed to the blocking precondition.
		/// </summary>
		public BlockingTutorialStepArrowIn2dBuilder SetBlockingAnyTapSkipsOptionalButtonPress(string buttonName) {
			innerBuilder.AddCriteriaGameAction(TutorialGameAction.Any, string.Empty).
				AddCriteriaButtonClick(buttonName).
				AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any, string.Empty, buttonName));
			return this;
		}
		
		/// <summary>
		/// Adds only the button-click criterion, so a tap elsewhere cannot complete the step.
		/// </summary>
		public BlockingTutorialStepArrowIn2dBuilder SetBlockingForceButtonPress(string buttonName) {
			innerBuilder.AddCriteriaButtonClick(buttonName).
				AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any, string.Empty, buttonName));
			return this;
		}
		
		/// <summary>
		/// If no SetBlocking or other criterion was added, the inner builder logs a
		/// TutorialCriteriaNotSet error but still creates the step.
		/// </summary>
		public TutorialStepArrowIn2D CreateAndAddToBatch(TutorialBatch batch) {
			return innerBuilder.CreateAndAddToBatch(batch);
		}
	}
}
