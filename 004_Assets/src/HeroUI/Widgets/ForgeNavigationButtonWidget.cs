/*
 * Shows a waiting progress indicator on a navigation button while an item is fusing. Init
 * registers for fusing-start notifications, then OnItemFusingStarted subscribes to the fusing
 * item, RemainingTimeChanged refreshes the indicator, and FusingFinished or Dispose hide it and
 * unsubscribe.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
	public class ForgeNavigationButtonWidget : NavigationButtonWidget, IWaitingTimeObserver, IItemStartFusingObserver, IItemFusingObserver
	{
		public WaitingProgressWidget WaitingProgressWidget;
		private IForgeStatusPresenter _forgeStatusObserver;
		private IItemPresenter _itemFusing;

		public override void Init(IViewPresenter presenter)
		{
			base.Init(presenter);
			_forgeStatusObserver = _presenter.GetForgeStatusObserver();
			_forgeStatusObserver.RegisterStartFusingObserver(this);
			// Shows progress for an upgrade already under way when the button is initialised.
			if (_presenter.GetItemUpgrading() != null)
			{
				OnItemFusingStarted();
			}
		}

		public override void Dispose()
		{
			if (this.WaitingProgressWidget != null)
			{
				this.WaitingProgressWidget.HideWaiting();
			}
			_forgeStatusObserver.UnRegisterStartFusingObserver(this);
			if (_itemFusing != null)
			{
				_itemFusing.UnlistenFusing(this);
				_itemFusing = null;
			}
			base.Dispose();
		}

		public void OnItemFusingStarted()
		{
			// Keeps the item so FusingFinished and Dispose unsubscribe from the same instance.
			_itemFusing = _presenter.GetItemUpgrading();
			_itemFusing.ListenFusing(this);
			this.WaitingProgressWidget.ShowWaiting(_itemFusing.CurrentForging);
		}

		public void FusingFinished()
		{
			this.WaitingProgressWidget.HideWaiting();
			_itemFusing.UnlistenFusing(this);
			_itemFusing = null;
		}

		public void RemainingTimeChanged()
		{
			// Skips updates when no progress widget is assigned or after FusingFinished cleared
			// the item.
			if (this.WaitingProgressWidget != null && _itemFusing != null)
			{
				this.WaitingProgressWidget.ShowWaiting(_itemFusing.CurrentForging);
			}
		}
	}
}
