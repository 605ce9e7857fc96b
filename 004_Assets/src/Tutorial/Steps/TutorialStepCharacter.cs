/*
 * Runs a tutorial dialogue in which one or more characters speak in turn, each line shown in a
 * speech box beside a character portrait. Init stores the queue of characters and adds a
 * fullscreen-blocker click criteria. Start then instantiates the character UI, hooks its
 * fullscreen click to HandleOnFullScreenClicked, shows the first character and starts a 1.5 second
 * delay. Clicks before the delay ends are ignored; later clicks dequeue the next character, and a
 * click with the queue empty invokes the _OnFullscreenClicked callback. Each character's optional
 * funnel step is tracked when the next character replaces it or when the step finishes.
 */
using System;
using System.Collections.Generic;
using Hero.Tracking;
using HeroUI.Rewards;
using Tutorial.Criterias;
using UnityEngine;

namespace Tutorial.Steps
{
	using HeroUI.Presenter.Objects;
	using Tutorial.Configuration;
	using Tutorial.Preconditions;

	/// Describes a character, his speech text, and the position of the text box.
	public class TutorialCharacter
	{
		public TutorialCharacterType Type;
		public TutorialCharacterPosition Position;
		public string SpeechText;
		public FunnelStep FunnelStep;

		public TutorialCharacter( TutorialCharacterType type, TutorialCharacterPosition position, string speechText, FunnelStep funnelStep = null)
		{
			Type = type;
			Position = position;
			SpeechText = speechText;
			FunnelStep = funnelStep;
		}
	}

	/// Prints speechString in popup next to character
	public class TutorialStepCharacter : ATutorialStep
	{
		public TutorialStepCharacter( string id, bool isSavePoint )
			: base( id, isSavePoint )
		{
		}

		/// What to do when finished
		public Action _OnFullscreenClicked
		{
			get { return _onFullscreenClicked; }
			set { _onFullscreenClicked = value; }
		}

		/// <param name="characters">Characters shown one after another</param>
		public void Init( Queue<TutorialCharacter> characters )
		{
			// Must run before Start, because ShowNextCharacter reads this queue; dequeuing
			// consumes it, so the same queue cannot replay the dialogue.
			_characters = characters;
			_fullyShown = false;
			FullscreenBlockerClickedCriteria criteria = new FullscreenBlockerClickedCriteria( false );
			criteria.Init( this );
			AddCriteria( criteria );
		}

		public override bool Start()
		{
			bool startSuccess = base.Start();
			if( !startSuccess )
			{
				return false;
			}
			// The instance is kept in _gameObject so that Finish and Destroy can clean it and
			// remove it.
			_gameObject = UiUtils.DuplicateIntoUIRoot( ResourcesManager.Instance.Load( LoadingConstants.TUTORIAL_CHARACTER ) as GameObject );
			TutorialTalkingCharacterHandler tutorialTalkingCharacterHandler = _gameObject.GetComponent<TutorialTalkingCharacterHandler>();
			tutorialTalkingCharacterHandler._OnFullscreenClicked += HandleOnFullScreenClicked;
			ShowNextCharacter();
			// Runs after the first character is shown, so the grace period counts from its
			// appearance.
			WaitUntilDisplayed();
			return true;
		}

		private void SetupPanelHandler( TutorialCharacter character )
		{
			TutorialTalkingCharacterHandler tutorialTalkingCharacterHandler = _gameObject.GetComponent<TutorialTalkingCharacterHandler>();
			bool isLeft = character.Position == TutorialCharacterPosition.Left;
			// SpeechText is not shown as is: it is turned into a tutorial localization key, and
			// that key is then looked up.
			tutorialTalkingCharacterHandler.ShowSpeechText( LocalizationManager.GetLocalizedString( NamingConventions.Localization.TutorialText( character.SpeechText ) ) );
			tutorialTalkingCharacterHandler.ShowCharacterType( character.Type, isLeft );
		}

		private void HandleOnFullScreenClicked()
		{
			// Only the first 1.5 seconds after Start are guarded; once _fullyShown is true it
			// stays true, so every later click advances at once.
			if( _fullyShown )
			{
				if( _characters.Count > 0 )
				{
					ShowNextCharacter();
				}
				else
				{
					if( _onFullscreenClicked != null )
					{
						_onFullscreenClicked();
					}
				}
			}
		}

		private void ShowNextCharacter()
		{
			// Tracks the funnel step of the character being replaced before the next one takes its
			// place.
			if( _currentFunnelStep != null )
			{
				_currentFunnelStep.Track();
				_currentFunnelStep = null;
			}
			if( _characters.Count > 0 )
			{
				TutorialCharacter nextCharacter = _characters.Dequeue();
				_currentFunnelStep = nextCharacter.FunnelStep;
				SetupPanelHandler( nextCharacter );
			}
		}

		private void WaitUntilDisplayed()
		{
			TimerController timerController = GameObject.FindObjectOfType<TimerController>();
			// Without a TimerController in the scene, clicks are accepted immediately.
			if( timerController != null )
			{
				timerController.ScheduleEvent( 1.5f, ()=>
					{
						_fullyShown = true;
					} );
			}
			else
			{
				_fullyShown = true;
			}
		}

		public override void Finish()
		{
			TutorialTalkingCharacterHandler tutorialTalkingCharacterHandler = _gameObject.GetComponent<TutorialTalkingCharacterHandler>();
			tutorialTalkingCharacterHandler.Clean();
			GameObject.Destroy( _gameObject );
			_onFullscreenClicked = null;
			base.Finish();

			// Tracks the last character's funnel step, which no later ShowNextCharacter call would
			// report.
			if( _currentFunnelStep != null )
			{
				_currentFunnelStep.Track();
				_currentFunnelStep = null;
			}
		}

		public override void Destroy()
		{
			// Covers the case where Start never created the UI object.
			if( _gameObject != null )
			{
				TutorialTalkingCharacterHandler tutorialTalkingCharacterHandler = _gameObject.GetComponent<TutorialTalkingCharacterHandler>();
				tutorialTalkingCharacterHandler.Clean();
				GameObject.Destroy( _gameObject );
			}
			_onFullscreenClicked = null;
			base.Destroy();
		}

		private GameObject _gameObject = null;
		private Action _onFullscreenClicked;
		private string _speechText;
		private TutorialCharacterType _characterType;
		private bool _displayedOnTheLeft;
		private bool _fullyShown = false;
		private Queue<TutorialCharacter> _characters = null;
		private FunnelStep _currentFunnelStep = null;
	}
}
