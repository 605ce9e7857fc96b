using System.Collections.Generic;

using UnityEngine;

using Tutorial.Preconditions;
using Tutorial.Criterias;
using Tutorial.Configuration;
using Tutorial.Views;

namespace Tutorial.Steps {
	/// <summary>
	/// Builder for a tutorial step which has a UI button as criteria.
	/// </summary>
	public class TutorialStepArrowIn2dBuilder {
		private string stepId;
		private bool isSavePoint;
		private TutorialArrowHolder arrow;
		private string text = string.Empty;
		private string attachableName;
		private List<ITutorialPrecondition> preconditions = new List<ITutorialPrecondition>();
		private List<IStepCompleteCriteria> criterias = new List<IStepCompleteCriteria>();
		
		private MessageBoxPosition position;
		
		private bool showBlockedInteractionIndicator;
		
		/// <summary>
		/// Creates a new instance of this builder which is required to create a <see cref="Tutorial.Steps.TutorialStepArrowIn2D"/>.
		/// </summary>
		/// <param name="stepId">A tutorial step identifier. Semantic used for debugging purposes only.</param>
		/// <param name="isSavePoint">Should the server side tutorial progress be updated as soon as this step is finished?</param>
		/// <param name="arrow">NGUI prefab container of the arrow which should be placed.</param>
		/// <param name="attachableName">Name of the GameObject in the scene/UI at which the arrow should be attached.</param>
		/// <returns>New builder instance.</returns>
		public TutorialStepArrowIn2dBuilder(string stepId, bool isSavePoint, TutorialArrowHolder arrow, string attachableName) 
		{
			this.stepId = stepId;
			this.isSavePoint = isSavePoint;
			this.arrow = arrow;
			this.attachableName = attachableName;
		}
		
		/// <param name="text">Text which really appears in the message box.</param>
		public TutorialStepArrowIn2dBuilder SetText(string text) {
			this.text = text;
			return this;
		}
		
		public TutorialStepArrowIn2dBuilder AddCriteriaButtonClick(string buttonName) {
			AddCriteria(ATutorialBatchConfig.CreateUIButtonClickedCriteria(buttonName, false));
			return this;
		}
		
		public TutorialStepArrowIn2dBuilder AddCriteriaGameAction(TutorialGameAction action, string actionId) {
			AddCriteria(ATutorialBatchConfig.CreateGameActionCriteria(action, actionId, false));
			return this;
		}
		
		public TutorialStepArrowIn2dBuilder SetMessageBoxPosition( MessageBoxPosition position ) {
			this.position = position;
			return this;
		}
		
		public TutorialStepArrowIn2dBuilder SetShowBlockedInteractionIndicator( bool showBlockedInteractionIndicator ) {
			this.showBlockedInteractionIndicator = showBlockedInteractionIndicator;
			return this;
		}
		
		public TutorialStepArrowIn2dBuilder AddPrecondition(ITutorialPrecondition precondition) {
			preconditions.Add(precondition);
			return this;
		}
		
		public TutorialStepArrowIn2dBuilder AddCriteria(IStepCompleteCriteria criteria) {
			criterias.Add(criteria);
			return this;
		}
		
		private string[] AttachableNames() {
			// The step receives this function rather than an array, so each call builds a new
			// one-element array from the name fixed at construction.
			return new string[] {attachableName};
		}
		
		public TutorialStepArrowIn2D CreateAndAddToBatch(TutorialBatch batch) {
			// Position and indicator flag keep their type defaults if never set.
			TutorialStepArrowIn2D step = new TutorialStepArrowIn2D(stepId, isSavePoint, arrow, AttachableNames, text, showBlockedInteractionIndicator, position);
			
			// Without criteria the step can never finish. It is still built and added to the
			// batch; only an error is logged.
			if(criterias.Count == 0) {
				Alsanor.Services.ErrorAnalytics.Log.Error(
					"TutorialCriteriaNotSet", 
					"TutorialStepArrowIn2D has no valid criteria set and will not disappear",
					new Dictionary<string, object>() {
						{"id", stepId},
						{"isSavePoint", isSavePoint},
						{"attachableName", attachableName}
					});
			}
			// A second call builds another step that shares the same precondition and criteria
			// instances.
			step.AddPreconditions(preconditions);
			step.AddCriterias(criterias);
			
			batch.Add(step);
			return step;
		}
	}
}
