/*
 * Shows the monthly daily-login reward grid as a screen with transition-in and transition-out
 * tweens. OnEntry builds the panel once, starts the transition in, then sets the title and
 * rebuilds one widget per day. The first collectable reward found, if there is one, is selected at
 * once and shown in the detail widget. The world map camera is turned off when the transition in
 * ends and back on as the screen leaves. Leaving for good, rather than on reentry, collects the
 * day's reward before hiding.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;
using Hero.Controllers;
using HeroUI.Tooltips;

namespace HeroUI.Screens.DailyLoginRewardsScreen
{
	public class DailyLoginRewardsScreen : TransitioningScreen, IUIStateHandler<IDailyLoginRewardPresenter>
	{
		private IUnityResourceInstantiator _uiFactory;
		private ScreenServices _screenServices;
		private IDailyLoginRewardsPresenterSource _loginRewardsPresenterSource;
		private ITooltipManager _tooltipManager;

		private DailyLoginRewardsScreenView _view;
		private Dictionary<int, DailyLoginRewardWidget> _rewardWidgets = new Dictionary<int, DailyLoginRewardWidget>();

		public DailyLoginRewardsScreen (
			IDailyLoginRewardsPresenterSource loginRewardsPresenterSource,
			IUnityResourceInstantiator uiFactory,
			ITooltipManager tooltipManager,
			ScreenServices screenServices)
		{
			_loginRewardsPresenterSource = loginRewardsPresenterSource;
			_uiFactory = uiFactory;
			_tooltipManager = tooltipManager;
			_screenServices = screenServices;
		}

		/// <summary>
		/// The getter reads _view, so it holds only after CreateViewIfNull. The empty setter
		/// ignores assignments.
		/// </summary>
		protected override UITweener transitionInTween
		{
			get { return _view.BuildUpTween; }
			set {}
		}

		protected override UITweener transitionOutTween
		{
			get { return _view.BuildDownTween; }
			set {}
		}

		public void OnEntry ()
		{
			CreateViewIfNull ();
			ShowView ();
			SetTitle ();
			SetUpGrid ();
		}

		public void OnEntryWithArguments (IDailyLoginRewardPresenter reward)
		{
			OnEntry ();
		}

		public void OnExit (bool IsReentry)
		{
			if (!IsReentry)
			{
				// Collection happens on every non-reentry exit, before the transition out starts.
				_screenServices.ActionPresenter.CollectDailyLoginReward();
				HideView ();
			}
		}

		public bool CloseRequest ()
		{
			return true;
		}

		private void ShowView ()
		{
			_view.Show();
			ShowTransitionInAnimation(0);
		}

		private void HideView ()
		{
			// The camera is re-enabled before the tween starts, so the world map renders behind
			// the closing screen.
			_screenServices.ScreenView.ToggleWorldMapCam(true);
			ShowTransitionOutAnimation ();
		}

		protected override void OnTransitionInAnimFinished ()
		{
			_screenServices.ScreenView.ToggleWorldMapCam(false);
			base.OnTransitionInAnimFinished ();
		}

		protected override void OnTransitionOutFinished()
		{
			_view.Hide();
			base.OnTransitionOutFinished ();
		}

		private void HandleOnCloseButtonPressed ()
		{
			_screenServices.UIStateMachine.CloseState();
		}

		/// <summary>
		/// Loads the panel prefab, copies it into the UI root inactive, and wires the detail
		/// widget's display options and the close button.
		/// </summary>
		private void CreateViewIfNull ()
		{
			if (_view != null)
			{
				return;
			}

			GameObject ui = ResourcesManager.Instance.Load(LoadingConstants.DAILY_LOGIN_REWARDS_PANEL) as GameObject;
			GameObject uiObject = UiUtils.DuplicateIntoUIRoot (ui);
			uiObject.SetActive (false);

			_view = uiObject.GetComponent<DailyLoginRewardsScreenView>();
			_view.DetailedInfoWidget.Init (_uiFactory, _screenServices.ViewPresenter);
			_view.DetailedInfoWidget.ItemDisplayOptionsDelegate = CreateItemDisplayOptions;
			_view.DetailedInfoWidget.TrainingCardDisplayOptionsDelegate = CreateTrainingCardDisplayOptions;
			_view.OnCloseRequest = HandleOnCloseButtonPressed;
		}

		/// <summary>
		/// The detail widget shows items without a counter or new-item effect.
		/// </summary>
		private ItemDisplayOptions CreateItemDisplayOptions()
		{
			return new ItemDisplayOptions()
			{
				ShowCounter = false,
				NewItem = ItemDisplayOptions.NewItemEffect.NoEffect,
			};
		}

		private TrainingCardDisplayOptions CreateTrainingCardDisplayOptions()
		{
			return new TrainingCardDisplayOptions()
			{
				ShowCounter = false,
				NewCard = TrainingCardDisplayOptions.NewCardEffect.NoEffect,
			};
		}

		private void SetTitle ()
		{
			_view.TitleLabel.text = _loginRewardsPresenterSource.LocalizedTitle();
		}

		private void SetUpGrid ()
		{
			// Old widgets are disposed and the dictionary cleared first; otherwise Add below would
			// throw on the day keys when the grid is rebuilt on another entry.
			DisposeRewardWidgets();
			Dictionary<int, IDailyLoginRewardPresenter> rewards = _loginRewardsPresenterSource.GetLoginRewardsForThisMonth();

			DailyLoginRewardWidget firstClaimedWidget = null;
			DailyLoginRewardWidget firstCollectableWidget = null;

			foreach (KeyValuePair<int, IDailyLoginRewardPresenter> rewardOfMonth in rewards)
			{
				int day = rewardOfMonth.Key;
				IDailyLoginRewardPresenter reward = rewardOfMonth.Value;
				DailyLoginRewardWidget rewardWidget = _uiFactory.CreateInstanceFromPath<DailyLoginRewardWidget>(LoadingConstants.DAILY_LOGIN_REWARD_WIDGET, _view.Grid.transform);
				rewardWidget.SetGameObjectName ("DailyLoginRewardWidget_" + rewardOfMonth.Key);
				rewardWidget.Show (_uiFactory, _tooltipManager, reward, HandleOnRewardWidgetClicked);
				_rewardWidgets.Add (day, rewardWidget);

				// Each match overwrites the variable, so after the loop it holds the last
				// Collected and last Collectable widget in the dictionary's enumeration order.
				if (reward.Status == DailyLoginRewardStatus.Collected)
				{
					firstClaimedWidget = rewardWidget;
				}
				else if (reward.Status == DailyLoginRewardStatus.Collectable)
				{
					firstCollectableWidget = rewardWidget;
				}
			}

			// Reposition runs before scrolling so the target widget's position is final.
			_view.Grid.Reposition ();

			if (firstClaimedWidget != null)
			{
				_view.ScrollView.ScrollTo(firstClaimedWidget.transform, true);
			}

			if (firstCollectableWidget != null)
			{
				// Selects the collectable reward as if it were clicked, and puts its day in the
				// collect button label.
				HandleOnRewardWidgetClicked (firstCollectableWidget.Reward, firstCollectableWidget);
				_view.CollectLabel.text = LocalizationManager.GetLocalizedStringWithFormat("DailyLoginRewards_RewardPopup_CollectButton", firstCollectableWidget.Reward.Day);
			}
		}

		private void UpdateWidgetOfDay(int day, IDailyLoginRewardPresenter reward)
		{
			// Throws if the day has no widget from the last SetUpGrid.
			DailyLoginRewardWidget rewardWidget = _rewardWidgets[day];
			rewardWidget.Show (_uiFactory, _tooltipManager, reward, HandleOnRewardWidgetClicked);
		}

		private void DisposeRewardWidgets()
		{
			foreach (DailyLoginRewardWidget widget in _rewardWidgets.Values)
			{
				widget.Dispose();
			}
			_rewardWidgets.Clear();
		}

		private void HandleOnRewardWidgetClicked(IDailyLoginRewardPresenter reward, DailyLoginRewardWidget widget)
		{
			// The detail widget's Show is passed for all five callbacks, so whichever one the
			// reward invokes ends in the detail widget.
			reward.Reward.CreateRewardPresenter(
				_screenServices.ViewPresenter,
				_view.DetailedInfoWidget.Show,
				_view.DetailedInfoWidget.Show,
				_view.DetailedInfoWidget.Show,
				_view.DetailedInfoWidget.Show,
				_view.DetailedInfoWidget.Show);

			_view.SelectedState.SetActive(true);
			_view.UnselectedState.SetActive(false);

			ShowWidgetAsSelected(widget);
		}

		/// <summary>
		/// Selection is exclusive: the given widget is selected and every other grid widget
		/// deselected.
		/// </summary>
		private void ShowWidgetAsSelected(DailyLoginRewardWidget widget)
		{
			foreach (DailyLoginRewardWidget someWidget in _rewardWidgets.Values)
			{
				if (someWidget == widget)
				{
					someWidget.Select();
				}
				else
				{
					someWidget.Deselect();
				}
			}
		}

		public void Dispose()
		{
		}
	}
}
