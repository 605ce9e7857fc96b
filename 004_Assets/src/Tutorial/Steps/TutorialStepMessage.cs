/*
 * Tutorial step that shows a localized text box on Start and removes it on Finish or Destroy. The
 * prefab used depends on whether the blocked-interaction indicator is requested, and the box is
 * placed at the configured position.
 */
namespace Tutorial.Steps
{
	using Configuration;
	using UnityEngine;
	using Tutorial.Criterias;
	using Tutorial.Preconditions;

	/// Shows a localized text message box
	public class TutorialStepMessage : ATutorialStep
	{
		protected bool _showBlockedInteractionIndicator = false;
		protected string _attachableName = null;
		protected string _text = null;
		protected GameObject _textGo = null;
		protected MessageBoxPosition _position = MessageBoxPosition.Bottom;

		public TutorialStepMessage( string id, bool isSavePoint, string text, bool showBlockedInteractionIndicator, MessageBoxPosition position )
			: base( id, isSavePoint )
		{
			_showBlockedInteractionIndicator = showBlockedInteractionIndicator;
			_text = text;
			_position = position;
		}
		
		public override bool Start()
		{
			bool startSuccess = base.Start();
			if ( !startSuccess )
			{
				return false;
			}

			// An empty text means no box is created, but the step still starts and returns true.
			if( _text != string.Empty )
			{
				if( _showBlockedInteractionIndicator )
				{
					_textGo = UiUtils.DuplicateIntoUIRoot( ResourcesManager.Instance.Load( LoadingConstants.TUTORIAL_TEXT_BLOCKING_INDICATOR ) as GameObject );
				}
				else
				{
					_textGo = UiUtils.DuplicateIntoUIRoot( ResourcesManager.Instance.Load( LoadingConstants.TUTORIAL_TEXT ) as GameObject );
				}
				TutorialTextHandler textHandler = _textGo.GetComponent<TutorialTextHandler>();
				textHandler.SetPosition( _position );
				// _text holds a localization key, not the text that is displayed.
				textHandler.ShowText( LocalizationManager.GetLocalizedString( _text ) );
			}
			return true;
		}

		public override void Finish()
		{
			Cleanup();
			base.Finish();
		}

		public override void Destroy()
		{
			Cleanup();
			base.Destroy();
		}

		/// <summary>
		/// Shared by Finish and Destroy; resetting _textGo to null means a second call leaves the
		/// already destroyed object alone.
		/// </summary>
		private void Cleanup()
		{
			if( _textGo != null )
			{
				GameObject.Destroy( _textGo );
				_textGo = null;
			}
			_text = null;
		}

	}
}
