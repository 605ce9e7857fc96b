using System;

using UnityEngine;


using Tutorial.Views;

namespace Tutorial.Steps {
	/// <summary>
	/// Tutorial step with arrows attachable to every game object in the UI/3d scene.
	/// </summary>
	public abstract class ATutorialStepArrow :ATutorialStep {
		
		/// <summary>
		/// Indicates whether the text of this tutorial step is shown with the blocked interaction indicator.
		/// </summary>
		public bool ShowBlockedInteractionIndicator { get; set; }

		protected TutorialArrowHolder _arrowHolder;
		protected string _text;
		
		protected GameObject[] _arrowGos;
		protected GameObject[] _attachedGos;
		protected GameObject _textGo;

		protected MessageBoxPosition _position;
		
		/// <summary>
		/// Names are resolved when the step starts, not when it is built, so they can depend on the
		/// state at that time.
		/// </summary>
		private Func<string[]> _attachableNamesFunc;

		public ATutorialStepArrow( string id, bool isSavePoint, TutorialArrowHolder arrow, Func<string[]> attachableNames, string text, bool showBlockedInteractionIndicator, MessageBoxPosition position = MessageBoxPosition.Top )
			: base( id, isSavePoint ) {
			ShowBlockedInteractionIndicator = showBlockedInteractionIndicator;
			_attachableNamesFunc = attachableNames;
			_arrowHolder = arrow;
			_text = text;
			_position = position;
		}

		/// <summary>
		/// Call to start this instance.
		/// </summary>
		/// <returns>true if it could be started, false on failure.</returns>
		public override bool Start() {
			bool isStartedSucessfully = base.Start();
			if ( !isStartedSucessfully )
				return false;
			
			// An empty text key shows no message box, and only the arrows are placed.
			if(_text != string.Empty) {
				if( ShowBlockedInteractionIndicator ) {
				    _textGo = UiUtils.DuplicateIntoUIRoot(ResourcesManager.Instance.Load(LoadingConstants.TUTORIAL_TEXT_BLOCKING_INDICATOR) as GameObject);
				}
				else {
				    _textGo = UiUtils.DuplicateIntoUIRoot(ResourcesManager.Instance.Load(LoadingConstants.TUTORIAL_TEXT) as GameObject);
				}
				var textHandler = _textGo.GetComponent<TutorialTextHandler>();
			
				textHandler.SetPosition( _position );
			
				textHandler.ShowText(LocalizationManager.GetLocalizedString(_text));
			}
			
			string[] attachableNames = _attachableNamesFunc.Invoke();
			// A null name list makes the start fail before any arrow is created.
			if( attachableNames == null )
				return false;
			
			
			// One arrow slot and one target slot per name, in the same order, so Cleanup can
			// destroy every arrow created.
			_arrowGos = new GameObject[attachableNames.Length];
			_attachedGos = new GameObject[attachableNames.Length];
			
			int index = 0;
			foreach( var attachableName in attachableNames ) {
				// instantiate arrow prefab
				if( _arrowHolder == null )
					break;
				// Reached only with an arrow holder. Without one, the loop stops before the first
				// arrow and the step starts with no arrows.
				_arrowGos[index] = _arrowHolder.GetArrow();
				_arrowGos[index].SetActive(true);
				
				// find what to attach arrow to
				_attachedGos[index] = GameObject.Find( attachableName );
				
				// set parent
				_arrowGos[index].transform.parent = UiUtils.TutorialRootPanel.transform;
				// Reparenting keeps the world scale, so the local scale is reset to match the
				// tutorial panel.
				_arrowGos[index].transform.localScale = Vector3.one;
				
				// attach arrow
				if(_attachedGos[index] != null) {
					var follower = _arrowGos[index].GetComponent<UIObjectFollower>();
					follower.Init(_attachedGos[index].transform, Vector3.zero, Vec2.zero, false);
					follower.StartFollowing();
				} else {			   
					DebugLog.Warning("TutorialStepArrow: There is no object of name \"{0}\" in the scene", attachableName);
					// The first missing target ends the step with an error. FinishWithError runs
					// Cleanup, which destroys the arrows already placed, including this one.
					FinishWithError();
					return false;
				}
				
				index++;
			}
			
			return true;
		}

		/// <summary>
		/// Gets called when the tutorial step's criterias are fullfilled.
		/// </summary>
		public override void Finish() {
			Cleanup();
			base.Finish();
		}

		/// <summary>
		/// Gets called when the tutorial step's failure criteria are fullfilled.
		/// </summary>
		public override void FinishWithError() {
			Cleanup();
			base.FinishWithError();
		}

		/// <summary>
		/// Call to clean up a started tutorial step.
		/// </summary>
		public override void Destroy() {
			Cleanup();
			base.Destroy();
		}

		/// <summary>
		/// Can run more than once, for example from FinishWithError and then Destroy. The arrow
		/// array is nulled, and a destroyed text object compares equal to null.
		/// </summary>
		private void Cleanup() {
			if(_arrowGos != null) {
				foreach(var arrowGo in _arrowGos) {
					GameObject.Destroy(arrowGo);
				}
				_arrowGos = null;
			}
			
			if(_textGo != null) {
				GameObject.Destroy(_textGo);
			}
			_text = null;
			
			_attachedGos = null;
		}
	}
}
