/*
 * Shows a user resource amount with an icon and animates each change. Load binds the presenter,
 * registers as its change observer and records the rounded amount. On each change, Refresh starts
 * an AmountLabelAnimator from the old amount to the new one and plays a sound; Update then
 * advances the animator every frame until it finishes. ResourceGranted arms a one-shot flag and
 * restarts the pickup animation and tweens. The next ResourceChanged uses that flag to queue
 * floating text showing the gained amount.
 */
using System;
using BattleInfoText;
using BattleView.StackSize;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets.NavigationRoot
{
	public class ResourceWidget : MonoBehaviour, IUserResourceChangeObserver
	{
		public AnimationCurve ValueCurve;
		public AnimationCurve ScaleCurve;
		public UILabel Value;
		public UISprite Icon;
		public AudioClip ResourceChangedSound;
		public GameObject ResourceChangedAnimation;
		public Transform ResourceAnimationOrigin;
		public UITweener ResourceBounceTween;
		public UITweener ResourceFlashTween;
		public Transform BITPivot;
		private AmountLabelAnimator amountLabelAnimator;
		private IUserResourcePresenter _resource;
		private int currentAmount;
		private Vector3 originalAnimationOrigin;
		private bool isCountingUp;
		private bool _showGrant;

		public void Start()
		{
			if (ResourceAnimationOrigin != null)
			{
				// The starting position is stored so ResourceGranted can fall back to it when no
				// origin is given.
				originalAnimationOrigin = ResourceAnimationOrigin.position;
			}
		}

		public void Load(IUserResourcePresenter resource)
		{
			_resource = resource;
			_resource.ListenChange(this);
			// The amount is rounded for comparison, for example 12.6 becomes 13, but the label
			// text below uses the unrounded value.
			currentAmount = (int)Math.Round(resource.Amount);
			Icon.spriteName = resource.IconName;
			Value.text = resource.Amount.ToString();
		}

		public void Update()
		{
			UpdateStackSizeLabel(Time.deltaTime);
		}

		private void UpdateStackSizeLabel(float deltaTime)
		{
			if (amountLabelAnimator != null)
			{
				amountLabelAnimator.Update(deltaTime);
				if (amountLabelAnimator.IsFinished())
				{
					// Dropping the finished animator stops further updates until the next change
					// creates a new one.
					amountLabelAnimator = null;
				}
			}
		}

		public void ResourceChanged(int amount)
		{
			// The flag is set only by ResourceGranted and is consumed by the first change that
			// follows.
			if (_showGrant)
			{
				_showGrant = false;
				if (BITPivot != null)
				{
					// currentAmount still holds the old value because Refresh has not run yet;
					// going from 100 to 150 queues a resource entry of 50.
					CostPresenter resource = new CostPresenter(_resource.Type, amount - currentAmount);
					Generators.AddResourceToQueue(resource, true, ScreenServices.Instance.BITQueue);
					BITSystem.StartQueue(ScreenServices.Instance.BITQueue, BITPivot);
				}
			}
			Refresh();
		}

		private void Refresh()
		{
			int num = (int)Math.Round(_resource.Amount);
			if (currentAmount != num)
			{
				isCountingUp = num > currentAmount;
				// A new animator replaces any animation still running, starting from the last
				// recorded amount.
				amountLabelAnimator = new AmountLabelAnimator(Value, ValueCurve, ScaleCurve, Value.cachedTransform, currentAmount, num);
				currentAmount = num;
				if (ResourceChangedSound != null)
				{
					NGUITools.PlaySound(ResourceChangedSound);
				}
			}
		}

		public void ResourceGranted(Vector3? origin)
		{
			if (ResourceChangedAnimation != null)
			{
				_showGrant = true;
				// A null origin puts the animation back at the position recorded in Start.
				ResourceAnimationOrigin.position = ((!origin.HasValue) ? originalAnimationOrigin : origin.Value);
				// Turning the object off and on again restarts its animation even if it is already
				// active.
				ResourceChangedAnimation.SetActive(false);
				ResourceChangedAnimation.SetActive(true);
				ResourceBounceTween.ResetToForwardBeginning();
				((Behaviour)ResourceBounceTween).enabled = true;
				ResourceBounceTween.Play();
				ResourceFlashTween.ResetToForwardBeginning();
				((Behaviour)ResourceFlashTween).enabled = true;
				ResourceFlashTween.Play();
			}
		}
	}
}
