/*
 * Runs the in and out tweens of a screen so that they do not overlap. Starting the in transition
 * cancels a running out transition, and starting the out transition cancels a running in
 * transition. Two flags stop each start from running twice and tell the finish and cancel handlers
 * what to clean up. For TweenTransform tweens, a temporary GameObject captures the current pose
 * and serves as the tween's start, so a reversal begins from wherever the screen was. Subclasses
 * supply the tweens and may extend the finish handlers.
 */
using System.Collections;

using UnityEngine;

namespace HeroUI
{
	/// <summary>
	/// A screen that abstracts the IN and OUT transition animations
	/// </summary>
	public class TransitioningScreen
	{
		private bool _inAnimationRunning;
		private bool _outAnimationRunning;

		//Used if the current transition to use a TweenTransform to copy the current state
		private GameObject _transitionInGO;
		private GameObject _transitionOutGO;

		public TransitioningScreen()
		{
		}

		/// <summary>
		/// Reference to the tween that should be run when this screen transition in
		/// </summary>
		/// <value>The transition in tween.</value>
		protected virtual UITweener transitionInTween { get; set; }

		/// <summary>
		/// Reference to a tween that should be run just before this screen transition out
		/// </summary>
		/// <value>The transition out tween.</value>
		protected virtual UITweener transitionOutTween { get; set; }

		protected bool InAnimationRunning { get { return _inAnimationRunning; } }

		protected bool OutAnimationRunning { get { return _outAnimationRunning; } }

		protected void ShowTransitionInAnimation(float animationDelay = 0f)
		{
			if(_inAnimationRunning)
			{
				return;
			}
			_inAnimationRunning = true;

			// A cancelled out transition means the screen is coming back, so the delay is dropped
			// below and the screen returns at once.
			bool isReenter = CancelTransitionOutAnimation();
			
			if(transitionInTween != null)
			{
				if(transitionInTween is TweenTransform)
				{
					_transitionInGO = new GameObject("InTransitionFrom");
					Transform t = transitionInTween.gameObject.transform;
					_transitionInGO.transform.position = t.position;
					_transitionInGO.transform.rotation = t.rotation;
					_transitionInGO.transform.localScale = t.localScale;
					((TweenTransform)transitionInTween).from = _transitionInGO.transform;
				}
				transitionInTween.ResetToBeginning();
			}

			if (isReenter)
			{
				animationDelay = 0;
			}

			if(transitionInTween != null)
			{
				// The tween is enabled only by the coroutine, which runs on the tween's own
				// component, once the delay has passed.
				transitionInTween.SetOnFinished(new EventDelegate(OnTransitionInAnimFinished));

				transitionInTween.StartCoroutine(EnableTransitionInAfterDelay(animationDelay));
			}
			else
			{
				// Without a tween, the transition counts as finished at once.
				OnTransitionInAnimFinished();
			}
		}

		private IEnumerator EnableTransitionInAfterDelay(float animationDelay)
		{
			yield return new WaitForSeconds(animationDelay);
			// Stops if the in transition was cancelled during the delay, so a screen that is
			// already leaving is not animated back in.
			if(!_inAnimationRunning)
			{
				yield break;
			}
			transitionInTween.enabled = true;
		}

		protected virtual void OnTransitionInAnimFinished()
		{
			_inAnimationRunning = false;
			if (_transitionInGO != null)
			{
				// The snapshot object is only needed while the tween runs.
				GameObject.Destroy(_transitionInGO);
				_transitionInGO = null;
			}
		}

		private void CancelTransitionInAnimation()
		{
			if (_inAnimationRunning)
			{
				_inAnimationRunning = false;
				if (transitionInTween != null)
				{
					if (transitionInTween.enabled)
					{
						transitionInTween.enabled = false;
					}
				}
				if (_transitionInGO != null)
				{
					GameObject.Destroy(_transitionInGO);
					_transitionInGO = null;
				}
			}
		}

		protected virtual void ShowTransitionOutAnimation()
		{
			if(_outAnimationRunning)
			{
				return;
			}
			_outAnimationRunning = true;

			CancelTransitionInAnimation();
			
			if(transitionOutTween != null)
			{
				// Enabled at once, since the out transition has no delay.
				transitionOutTween.enabled = true;
				if(transitionOutTween is TweenTransform)
				{
					_transitionOutGO = new GameObject("OutTransitionFrom");
					Transform t = transitionOutTween.gameObject.transform;
					_transitionOutGO.transform.position = t.position;
					_transitionOutGO.transform.rotation = t.rotation;
					_transitionOutGO.transform.localScale = t.localScale;
					((TweenTransform)transitionOutTween).from = _transitionOutGO.transform;
				}
				transitionOutTween.ResetToBeginning();
				transitionOutTween.SetOnFinished(new EventDelegate(OnTransitionOutFinished));
			}
			else
			{
				OnTransitionOutFinished();
			}
		}

		protected virtual void OnTransitionOutFinished()
		{
			_outAnimationRunning = false;
			if (_transitionOutGO != null)
			{
				GameObject.Destroy(_transitionOutGO);
				_transitionOutGO = null;
			}
		}

		/// <summary>
		/// Returns true only when an out transition was running; ShowTransitionInAnimation treats
		/// that as a re-entry.
		/// </summary>
		private bool CancelTransitionOutAnimation()
		{
			if (_outAnimationRunning)
			{
				_outAnimationRunning = false;
				if (transitionOutTween.enabled)
				{
					transitionOutTween.enabled = false;
				}
				if (_transitionOutGO != null)
				{
					GameObject.Destroy(_transitionOutGO);
					_transitionOutGO = null;
				}
				return true;
			}
			return false;
		}
	}
}
