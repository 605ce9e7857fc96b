using System.Collections.Generic;
using System;

using UnityEngine;

using Tutorial.Preconditions;
using Tutorial.Criterias;
using Tutorial.Configuration;
using Tutorial.Views;

namespace Tutorial.Steps {
	/// <summary>
	/// Builder for a tutorial step which has a game action as criteria.
	/// </summary>
	public class TutorialStepArrowIn3dBuilder {
		private string id;
		private bool isSavePoint;
		private TutorialArrowHolder arrow;
		private string text = string.Empty;
		/// <summary>
		/// If SetAction is never called, these keep the enum default and null, and
		/// CreateAndAddToBatch still adds a game action criteria built from them.
		/// </summary>
		private TutorialGameAction action;
		private string actionId;
		private bool showBlockedInteractionIndicator;
		private MessageBoxPosition position;
		private string[] attachableNames;
		private Func<string[]> attachableNamesFunc;
		private List<ITutorialPrecondition> preconditions = new List<ITutorialPrecondition>();
		private List<IStepCompleteCriteria> criterias = new List<IStepCompleteCriteria>();
		
		/// <summary>
		/// Creates a new instance of this builder which is required to create a <see cref="Tutorial.Steps.TutorialStepArrowIn3D"/>.
		/// </summary>
		/// <param name="stepId">A tutorial step identifier. Semantic used for debugging purposes only.</param>
		/// <param name="isSavePoint">Should the server side tutorial progress be updated as soon as this step is finished?</param>
		/// <param name="arrow">NGUI prefab container of the arrow which should be placed.</param>
		/// <returns>New builder instance.</returns>
		public TutorialStepArrowIn3dBuilder(string stepId, bool isSavePoint, TutorialArrowHolder arrow)
		{
			this.id = stepId;
			this.isSavePoint = isSavePoint;
			this.arrow = arrow;
		}
		
		public TutorialStepArrowIn3dBuilder SetAction(TutorialGameAction action, string actionId) {
			this.action = action;
			this.actionId = actionId;
			return this;
		}
		
		/// <param name="elementName">Name of the GameObject in the scene/UI at which the arrow should be attached.</param>
		public TutorialStepArrowIn3dBuilder SetAttachableName(string elementName) {
			this.attachableNames = new string[] {elementName};
			// The array overloads store the array and point the function at it. The Func overload
			// replaces only the function, so whichever call comes last wins.
			this.attachableNamesFunc = AttachableNames;
			return this;
		}
		
		public TutorialStepArrowIn3dBuilder SetAttachableName(string[] elementNames) {
			// The array is stored by reference, so changes the caller makes afterwards show up
			// through the function.
			this.attachableNames = elementNames;
			this.attachableNamesFunc = AttachableNames;
			return this;
		}
		
		public TutorialStepArrowIn3dBuilder SetAttachableName(Func<string[]> elementNamesFunc) {
			this.attachableNamesFunc = elementNamesFunc;
			return this;
		}
		
		public TutorialStepArrowIn3dBuilder SetText(string text) {
			this.text = text;
			return this;
		}

		public TutorialStepArrowIn3dBuilder SetMessageBoxPosition(MessageBoxPosition position) {
			this.position = position;
			return this;
		}
		
		public TutorialStepArrowIn3dBuilder SetShowBlockedInteractionIndicator(bool showBlockedInteractionIndicator) {
			this.showBlockedInteractionIndicator = showBlockedInteractionIndicator;
			return this;
		}
		
		public TutorialStepArrowIn3dBuilder AddPrecondition(ITutorialPrecondition precondition) {
			preconditions.Add(precondition);
			return this;
		}
		
		public TutorialStepArrowIn3dBuilder AddCriteria(IStepCompleteCriteria criteria) {
			criterias.Add(criteria);
			return this;
		}
		
		private string[] AttachableNames() {
			return attachableNames;
		}
		
		public TutorialStepArrowIn3D CreateAndAddToBatch(TutorialBatch batch) {
			// This must run before the step is constructed, because it may set the function the
			// step receives.
			AssertAttachableNames();
			TutorialStepArrowIn3D step = new TutorialStepArrowIn3D(this.id, this.isSavePoint, this.arrow, attachableNamesFunc, text, showBlockedInteractionIndicator, position);
			// The game action criteria is always added first, ahead of any criterias added through
			// the builder.
			step.AddCriteria(ATutorialBatchConfig.CreateGameActionCriteria(action, actionId, false));
			step.AddPreconditions(preconditions);
			step.AddCriterias(criterias);
			batch.Add(step);
			return step;
		}
		
		private void AssertAttachableNames() {
			if(attachableNamesFunc == null) {
				const string errorKey = "TutorialMisconfiguredException";
				const string description = "No attachable names are set. The arrow will not appear";
				var payload = new Dictionary<string, object>() {
					{
						"tutorial step arrow id ",
						id 
					}
				};
				Alsanor.Services.ErrorAnalytics.Log.Warning(errorKey, description, payload);
				// With no names set, an empty array lets the step be built, but the arrow has
				// nothing to attach to.
				SetAttachableName(new string[]{});
			}
		}
	}
	
}
