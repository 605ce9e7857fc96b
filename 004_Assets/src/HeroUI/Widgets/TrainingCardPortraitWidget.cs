/*
 * NGUI portrait widget for a training upgrade card. ShowGroup stores the upgrade and display
 * options, then Init sets the icon, rarity border and count. The options then decide the new-card
 * shine, collider, counter frame and slot frame, and Enable makes the card visible. Selection
 * swaps the state objects and plays a tween. Selecting or marking as seen ends the new shine and,
 * unless the option forbids it, records the upgrade as seen in PlayerPrefs. Click observers are
 * cleared on Hide and on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Forge;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class TrainingCardPortraitWidget : UIWidget<TrainingCardPortraitWidget>
	{						
		public GameObject CardWidget;
		public Collider Collider;

		public GameObject UnselectedState;
		public GameObject SelectedState;

		public UISprite PortraitSprite;
		public UISprite BorderSprite;
		public UITweener TweenSelected;

		public UISprite DisabledSprite;
		public UISprite ApplyToAnyUnitImprovement;
		public UISprite ApplyToSelectedUnitImprovement;
		public UISprite NoGold;

		public UI2DSpriteAnimation NewIndicator;
		public UILabel CountLabel;
		public GameObject CountFrame;
		public GameObject SlotFrame;

		public WaitingProgressWidget WaitingProgressWidget;

		private bool _isSelected;
		private bool _isNew;
		private TrainingCardDisplayOptions _displayOptions;

		private List<IWidgetClickObserver<TrainingCardPortraitWidget>> _observers =
			new List<IWidgetClickObserver<TrainingCardPortraitWidget>>();

		public string Category { get; private set; }
		public IUpgradePresenter Upgrade { get; private set; }

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ClearObservers();
		}

		public void Show(IUpgradePresenter upgrade, TrainingCardDisplayOptions displayOptions, string category = null)
		{
			ShowGroup(upgrade, displayOptions, category);
		}

		public void ShowGroup(IUpgradePresenter upgrade, TrainingCardDisplayOptions displayOptions, string category = null)
		{
			Upgrade = upgrade;
			_displayOptions = displayOptions;

			Category = category;

			Init();

			// NoEffect suppresses the shine even for new upgrades.
			if ((upgrade.IsNew) && (_displayOptions.NewCard != TrainingCardDisplayOptions.NewCardEffect.NoEffect))
			{
				ShowAsNew();
			}

			// The collider stays enabled unless DisableCollider is set.
			Collider.enabled = !displayOptions.DisableCollider;

			if (displayOptions.ShowCounter)
			{
				CountFrame.SetActive(true);
			}
			else
			{
				CountFrame.SetActive(false);
			}

			if (displayOptions.IsSlot)
			{
				SlotFrame.SetActive(true);
			}
			else
			{
				SlotFrame.SetActive(false);
			}

			Enable();
		}

		#region Animation
		/// <summary>
		/// Coroutine: shows the greyed icon and rewinds the card tweens, waits for the delay, then
		/// swaps in the portrait and replays the tweens.
		/// </summary>
		IEnumerator StartDropAnimation(float delay)
		{
			PortraitSprite.gameObject.SetActive(false);
			DisabledSprite.gameObject.SetActive(true);

			var tweens = CardWidget.GetComponents<UITweener>();
			foreach (var tween in tweens)
			{
				tween.ResetToBeginning();
			}

			yield return new WaitForSeconds(delay);

			EnableDropInAnimation();
		}

		private void EnableDropInAnimation()
		{
			PortraitSprite.gameObject.SetActive(true);
			DisabledSprite.gameObject.SetActive(false);

			var tweens = CardWidget.GetComponents<UITweener>();
			foreach (var tween in tweens)
			{
				tween.ResetToBeginning();
				tween.enabled = true;
			}
		}
		#endregion

		/// <summary>
		/// The default delay is 0.5 s; the coroutine runs on this widget, so its GameObject must be
		/// active.
		/// </summary>
		public void AnimateDropInSlot(float delay = 0.5f)
		{
			StartCoroutine(StartDropAnimation(delay));
		}

		private void Init()
		{
			// Reads Upgrade, so ShowGroup sets it before calling here.
			PortraitSprite.spriteName = Upgrade.IconName;
			DisabledSprite.spriteName = Upgrade.IconName;
			BorderSprite.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(Upgrade.Quality));

			// E.g. an amount of 3 shows "x3".
			CountLabel.text = "x" + Upgrade.Amount;

			ShowImprovement();
		}

		public void UpdateCount(int amount)
		{
			CountLabel.text = "x" + amount;
		}

		public void Hide()
		{
			ClearObservers();
		}

		public void MarkAsSeen()
		{
			StopShowingAsNew();
		}

		public void Select()
		{
			StopShowingAsNew();
			SetState(true);
		}

		public void Deselect()
		{
			SetState(false);
		}

		public void Disable()
		{
			DisabledSprite.gameObject.SetActive(true);
			// Shows the icon at half alpha and hides the border; Enable later overwrites the grey
			// border colour with the rarity colour.
			DisabledSprite.alpha = 0.5f;

			BorderSprite.gameObject.SetActive(false);
			BorderSprite.color = new Color(0.6f, 0.6f, 0.6f);

			PortraitSprite.gameObject.SetActive(false);
		}

		public void Enable()
		{
			BorderSprite.gameObject.SetActive(true);
			DisabledSprite.gameObject.SetActive(false);
			BorderSprite.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(Upgrade.Quality));

			PortraitSprite.gameObject.SetActive(true);

			// Also activates the whole card object.
			gameObject.SetActive(true);
		}

		public void ShowAmountLabel()
		{
			CountLabel.enabled = true;
		}

		public void HideAmountLabel()
		{
			CountLabel.enabled = false;
		}

		private void SetState(bool isSelected)
		{
			SelectedState.SetActive(isSelected);
			UnselectedState.SetActive(!isSelected);
			_isSelected = isSelected;

			if (isSelected)
			{
				TweenSelected.PlayForward();
			}
			else
			{
				// Deselecting rewinds the tween and disables it so it no longer runs.
				TweenSelected.ResetToForwardBeginning();
				TweenSelected.enabled = false;
			}
		}

		public void ShowImprovement()
		{
			// This method only hides; when KeepImprovementHidden is false, these sprites are left
			// as they are.
			if (_displayOptions.KeepImprovementHidden)
			{
				ApplyToSelectedUnitImprovement.gameObject.SetActive(false);
				NoGold.gameObject.SetActive(false);
			}
		}

		#region News
		private void ShowAsNew()
		{
			_isNew = true;

			// NewIndicator is optional. Only ShineLoop and ShineOnceAndDontSaveAsSeen activate it,
			// looping or playing once; other effects just set _isNew.
			if (NewIndicator != null)
			{
				if (_displayOptions.NewCard == TrainingCardDisplayOptions.NewCardEffect.ShineLoop)
				{
					NewIndicator.gameObject.SetActive(true);
					NewIndicator.loop = true;
				}
				else if (_displayOptions.NewCard == TrainingCardDisplayOptions.NewCardEffect.ShineOnceAndDontSaveAsSeen)
				{
					NewIndicator.gameObject.SetActive(true);
					NewIndicator.loop = false;
				}
			}
		}

		private void StopShowingAsNew()
		{
			_isNew = false;

			DebugLog.Debug("StopShowingAsNew:");

			// ShineOnceAndDontSaveAsSeen skips the PlayerPrefs write; every other effect stores
			// the key "SeenUpgrade_" plus the upgrade Id.
			if (_displayOptions.NewCard != TrainingCardDisplayOptions.NewCardEffect.ShineOnceAndDontSaveAsSeen)
			{
				DebugLog.Info("SeenUpgrade_{0}", Upgrade.Id);
				PlayerPrefs.SetString("SeenUpgrade_" + Upgrade.Id, string.Empty);
			}

			if (NewIndicator != null)
			{
				NewIndicator.gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
