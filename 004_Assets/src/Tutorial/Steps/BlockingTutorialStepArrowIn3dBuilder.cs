/*
 * Wraps a TutorialStepArrowIn3dBuilder and forwards configuration to it, returning this for
 * chaining. The SetBlocking variants choose the step's game action, and most add a
 * FullscreenBlockedPrecondition keyed to tiles. SetAction on the inner builder overwrites the
 * previous value, so the last SetBlocking call decides the completion action. Preconditions and
 * criteria added by earlier calls still accumulate. Tile sets are captured in lambdas and read
 * only when the precondition or criterion evaluates them.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using HeroLinq;

using Tutorial.Preconditions;
using Tutorial.Criterias;
using Tutorial.Configuration;
using Tutorial.Views;

using BattleLogic.Coordinates;

namespace Tutorial.Steps {

	/// <summary>
	/// Builder for 3d tutorial steps which automatically sets up optimal default criterias and preconditions for blocking tutorial steps.
	/// </summary>
	public class BlockingTutorialStepArrowIn3dBuilder {
		
		private TutorialStepArrowIn3dBuilder innerBuilder;
		
		public BlockingTutorialStepArrowIn3dBuilder(string stepId, bool isSavePoint, TutorialArrowHolder arrow) {
			innerBuilder = new TutorialStepArrowIn3dBuilder(stepId, isSavePoint, arrow);
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetAttachableName(string elementName) {
			innerBuilder.SetAttachableName(elementName);
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetAttachableName(string[] elementNames) {
			innerBuilder.SetAttachableName(elementNames);
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetAttachableName(Func<string[]> elementNamesFunc) {
			innerBuilder.SetAttachableName(elementNamesFunc);
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetText(string text) {
			innerBuilder.SetText(text);
			return this;
		}

		public BlockingTutorialStepArrowIn3dBuilder SetMessageBoxPosition(MessageBoxPosition position) {
			innerBuilder.SetMessageBoxPosition(position);
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetShowBlockedInteractionIndicator(bool showBlockedInteractionIndicator) {
			innerBuilder.SetShowBlockedInteractionIndicator(showBlockedInteractionIndicator);
			return this;
		}
		
		/// <summary>
		/// Completion on any game action with an empty id. No tiles are exempted from the blocking
		/// precondition.
		/// </summary>
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingAnyTapSkipsIgnoringEverything() {
			innerBuilder.SetAction(TutorialGameAction.Any, string.Empty);
			innerBuilder.AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any));
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingAnyTapSkipsOptionalPress(AxialCoord tile) {
			// Repeats the single tile once to make a one-element sequence, then reuses the
			// sequence overload.
			return SetBlockingAnyTapSkipsOptionalPress(Enumerable.Repeat(tile, 1));
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingAnyTapSkipsOptionalPress(IEnumerable<AxialCoord> tiles) {
			innerBuilder.SetAction(TutorialGameAction.Any, string.Empty);
			// The lambda captures tiles itself, so a lazily evaluated or mutable sequence is read
			// when the precondition calls it, not here.
			innerBuilder.AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any, string.Empty, () => tiles));
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingForcePress(AxialCoord tile) {
			return SetBlockingForcePress(Enumerable.Repeat(tile, 1));
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingForcePress(IEnumerable<AxialCoord> tiles) {
			// The step's own criterion waits for a Custom action, while the precondition also
			// receives Custom with an empty id alongside the tiles.
			innerBuilder.SetAction(TutorialGameAction.Custom, string.Empty);
			innerBuilder.AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any, string.Empty, () => tiles, TutorialGameAction.Custom, string.Empty));
			// Replaces any earlier SetAttachableName call. The names are computed when the step
			// starts. For example, tile (2,3) becomes ATutorialBatchConfig.TileAt(2, 3).
			innerBuilder.SetAttachableName(() => Enumerable.ToArray(Enumerable.Select(tiles, (AxialCoord tile) => ATutorialBatchConfig.TileAt(tile.X, tile.Y))));
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingNotBlocking(AxialCoord tile) {
			return SetBlockingNotBlocking(Enumerable.Repeat(tile, 1));
		}
		
		public BlockingTutorialStepArrowIn3dBuilder SetBlockingNotBlocking(IEnumerable<AxialCoord> tiles) {
			// Adds no blocking precondition. The step also gets a SelectedEmptyTileCriteria for
			// the tiles, so that criterion or the Custom action criterion can finish it.
			innerBuilder.SetAction(TutorialGameAction.Custom, string.Empty);
			SelectedEmptyTileCriteria emptyTileCriteria = new SelectedEmptyTileCriteria(false);
			emptyTileCriteria.Init(() => tiles, false);
			innerBuilder.AddCriteria(emptyTileCriteria);
			return this;
		}
		
		
		public BlockingTutorialStepArrowIn3dBuilder AddPrecondition(ITutorialPrecondition precondition) {
			innerBuilder.AddPrecondition(precondition);
			return this;
		}
		
		public BlockingTutorialStepArrowIn3dBuilder AddCriteria(IStepCompleteCriteria criteria) {
			innerBuilder.AddCriteria(criteria);
			return this;
		}
		
		/// <summary>
		/// If no attachable names were set, the inner builder logs a warning and uses an empty
		/// array, so no arrows appear. If no SetBlocking or SetAction call was made, the action
		/// criterion uses the enum's default value and a null id.
		/// </summary>
		public TutorialStepArrowIn3D CreateAndAddToBatch(TutorialBatch batch) {
			return innerBuilder.CreateAndAddToBatch(batch);
		}
	}
}
