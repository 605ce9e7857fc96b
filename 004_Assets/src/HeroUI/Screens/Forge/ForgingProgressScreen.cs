/*
 * Screen state that shows the item currently being forged. The view prefab is built on first entry
 * and reused; each entry passes it the item and the tap callback, then plays the build-up tween.
 * The view's finish event sends the executor back to the forge. Instant finish instead opens a
 * confirm popup that checks the diamond cost, sends a tracking purchase call and asks the action
 * presenter to finish.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.Forge
{
	public class ForgingProgressScreen : TransitioningScreen, IUIStateHandler<IItemPresenter, Action<IRegimentPresenter, IItemPresenter>>
	{					
		private ForgingProgressScreenView _view;
		private IViewPresenter _viewPresenter;
		private IActionPresenter _actionPresenter;
		private IUIExecutor _executor;
		private IUnityResourceInstantiator _instantiator;
		private IPopupFactory _popupFactory;

		private IItemPresenter _item;

	    public ForgingProgressScreen(IViewPresenter viewPresenter, 
	    								IActionPresenter actionPresenter, 
	    								IUIExecutor executor, 
	    								IUnityResourceInstantiator instantiator,
	    								IPopupFactory popupFactory)
	    {
	        _viewPresenter = viewPresenter;
	        _actionPresenter = actionPresenter;
	        _executor = executor;
	        _instantiator = instantiator;
	        _popupFactory = popupFactory;
	    }

		/// <summary>
		/// Both tween getters read _view, so CreateViewIfNull must run before any transition;
		/// assignments are ignored.
		/// </summary>
		protected override UITweener transitionInTween { 
			get { return _view.BuildUpTween; }
			set { }
		}

		protected override UITweener transitionOutTween {
			get { return _view.BuildDownTween; }
			set { }
		}

		public void OnEntryWithArguments(IItemPresenter item, Action<IRegimentPresenter, IItemPresenter> _onItemTapped)
		{
			CreateViewIfNull();

			_view.onItemTapped = _onItemTapped;
			_item = item;
			_view.ShowForging(item);
			_view.Show();

			ShowTransitionInAnimation(.3f);
		}

		public void OnExit(bool IsReentry)
		{
			// The view stays visible until the out transition ends, and OnTransitionOutFinished
			// hides it then.
			_item = null;

			ShowTransitionOutAnimation();
		}

		public bool CloseRequest()
		{
			return true;
		}

		protected override void OnTransitionOutFinished()
		{
			_view.Hide();
			base.OnTransitionOutFinished();
		}

		private void CreateViewIfNull()
		{
			if (_view != null)
				return;

			var generatedView = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.FORGINGPROGRESS_PANEL)) as UnityEngine.GameObject;
			generatedView.transform.SetParent(UiUtils.RootPanel.transform, false);
			_view = generatedView.GetComponent<ForgingProgressScreenView> ();
			_view.Init(_instantiator, _viewPresenter);

			// Subscribed only once, because later calls return before reaching here.
			_view.OnFinish += OnFinish;
			_view.OnInstantFinish += OnInstantFinish;
		}

		public void OnFinish()
		{
			_executor.BackToForge ();
		}

		private void ReallyInstantFinish()
		{
			var purchaseCall = _viewPresenter.Tracking.createPurchaseCall();
			purchaseCall.Item = "finish_forge";
			purchaseCall.Card = _item.BaseId;

			var forgingTimer = _item.CurrentForging;
			// Tracking is sent only when a forging timer exists, but the finish action runs either
			// way.
			if (forgingTimer != null)
			{
				purchaseCall.Timer = forgingTimer.RemainingSeconds(HeroTime.UtcNowUnix);
				purchaseCall.SetCostParameters(forgingTimer.InstantFinishCost);
				purchaseCall.send();
			}

			_actionPresenter.InstantFinishForging (_item);
		}

		private void OnConfirmInstantFinish()
		{
			// Affordability is checked against the single instant-finish cost; if the player is
			// short, the popup gets that cost and the "forge" context.
			if (_viewPresenter.CanAfford(new [] {_item.CurrentForging.InstantFinishCost}, false))
			{
				ReallyInstantFinish();
			}
			else
			{
				_popupFactory.ShowNotEnoughDiamondsPopup(_item.CurrentForging.InstantFinishCost, "forge");
			}
		}

		private void CancelInstantFinish()
		{
		}

		public void OnInstantFinish ()
		{
			// Looks the item up again by Id from the presenter instead of passing the stored _item
			// to the popup.
			var liveItem = _viewPresenter.GetItem(_item.Id);
			_popupFactory.ShowForgingItemInstantFinishPopup(liveItem, OnConfirmInstantFinish, CancelInstantFinish);
		}

		public void Dispose() {}
	}
}
