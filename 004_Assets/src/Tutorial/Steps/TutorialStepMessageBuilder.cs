using System;
using System.Collections.Generic;
using Tutorial.Configuration;
using Tutorial.Criterias;
using Tutorial.Preconditions;
using UnityEngine;

namespace Tutorial.Steps
{
	/// <summary>
	/// Use to create a tutorial message box.
	/// </summary>
	public class TutorialStepMessageBuilder
	{
		private string stepId; //Id of the step for save game
		private bool isSavePoint; //Is this a save game point
		private string text; //The message in the speech bubble
		/// <summary>
		/// Without SetBlockingType, the step waits for action and actionId.
		/// </summary>
		private UIBlockingType blockingType = UIBlockingType.NotBlocking; //What blocking does this modify
		private TutorialGameAction action; //What to wait for if not blocking
		private string actionId; //What to wait for if not blocking
		/// <summary>
		/// Only read by AnyTapSkips_OptionalButtonPress.
		/// </summary>
		private string buttonName = String.Empty; //The button to wait for blocking
		/// <summary>
		/// Holds the enum's default value if SetMessageBoxPosition is never called.
		/// </summary>
		private MessageBoxPosition textPosition; //The position of the message box
		private bool showBlockedInteractionIndicator;
		private List<ITutorialPrecondition> preconditions = new List<ITutorialPrecondition>();

		public TutorialStepMessageBuilder( string stepId, bool isSavePoint, string text, TutorialGameAction action, string actionId )
		{
			this.stepId = stepId;
			this.isSavePoint = isSavePoint;
			this.text = text;
			this.action = action;
			this.actionId = actionId;
		}

		/// <summary>
		/// Set the blocking type.
		/// </summary>
		/// <returns>The blocking type.</returns>
		/// <param name="blockingType">Blocking type.</param>
		public TutorialStepMessageBuilder SetBlockingType( UIBlockingType blockingType )
		{
			this.blockingType = blockingType;
			return this;
		}

		/// <summary>
		/// Sets the name of the button when button blocking is used.
		/// </summary>
		/// <returns>The button name.</returns>
		/// <param name="buttonName">Button name.</param>
		public TutorialStepMessageBuilder SetButtonName( string buttonName )
		{
			this.buttonName = buttonName;
			return this;
		}


		/// <summary>
		/// Sets the message box position.
		/// </summary>
		/// <returns>The message box position.</returns>
		/// <param name="textPosition">Text position.</param>
		public TutorialStepMessageBuilder SetMessageBoxPosition( MessageBoxPosition textPosition )
		{
			this.textPosition = textPosition;
			return this;
		}

		/// <param name="doShow">Show or hide</param>
		public TutorialStepMessageBuilder ShowBlockedInteractionIndicator( bool doShow )
		{
			showBlockedInteractionIndicator = doShow;
			return this;
		}

		/// <summary>
		/// Adds a precondition to the step.
		/// </summary>
		/// <returns>The precondition.</returns>
		/// <param name="precondition">Precondition.</param>
		public TutorialStepMessageBuilder AddPrecondition( ITutorialPrecondition precondition )
		{
			preconditions.Add( precondition );
			return this;
		}
		
		/// <summary>
		/// Creates and adds to batch.
		/// </summary>
		/// <returns>The and add to batch.</returns>
		/// <param name="batch">Batch.</param>
		public TutorialStepMessage CreateAndAddToBatch( TutorialBatch batch )
		{
			TutorialStepMessage step = new TutorialStepMessage( stepId, isSavePoint, text, showBlockedInteractionIndicator, textPosition );
			// Both AnyTapSkips modes finish on any game action and add a fullscreen block.
			// IgnoringEverything passes null for both extra arguments, while OptionalButtonPress
			// passes an empty string and buttonName. ForceButtonPress and NotBlocking build the
			// same criteria here from action and actionId, and add no block.
			switch( blockingType )
			{
				case UIBlockingType.AnyTapSkips_IgnoringEverything:
				step.AddCriteria( ATutorialBatchConfig.CreateGameActionCriteria( TutorialGameAction.Any, string.Empty ) );
				step.AddPrecondition( new FullscreenBlockedPrecondition( TutorialGameAction.Any, null, null ) );
				break;
				case UIBlockingType.AnyTapSkips_OptionalButtonPress:
				step.AddCriteria( ATutorialBatchConfig.CreateGameActionCriteria( TutorialGameAction.Any, string.Empty ) );
				step.AddPrecondition( new FullscreenBlockedPrecondition( TutorialGameAction.Any, string.Empty, buttonName ) );
				break;
				case UIBlockingType.ForceButtonPress:
				case UIBlockingType.NotBlocking:
				step.AddCriteria( ATutorialBatchConfig.CreateGameActionCriteria( action, actionId ) );
				break;
				default:
				// Every new UIBlockingType value needs a case here, or building the step throws.
				throw new ArgumentOutOfRangeException();
			}

			// Preconditions from the builder are added after the blocking precondition.
			step.AddPreconditions( preconditions );

			batch.Add( step );

			// The step is returned as well, so the caller can configure it further after it is in
			// the batch.
			return step;
		}
	}
}
