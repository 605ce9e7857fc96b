/*
 * A navigation button that shows a waiting indicator while a regiment upgrade runs. Init registers
 * the widget for upgrade-state events. A started upgrade and each time change show the indicator,
 * and a finished upgrade hides it. Dispose unregisters and hides the indicator before the base
 * class clears the presenter.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Widgets
{
	public class DrillSgtNavigationButtonWidget : NavigationButtonWidget, IRegimentUpgradeObserver
	{
		public WaitingProgressWidget WaitingProgressWidget;

		private IRegimentPresenter _regimentUpgrading;

		public override void Init(IViewPresenter presenter)
		{
			base.Init(presenter);
			presenter.ListenUpgradeState(this);
		}

		public override void Dispose()
		{
			// This must run before base.Dispose, because the base method sets _presenter to null.
			if (_presenter != null)
			{
				_presenter.UnlistenUpgradeState(this);
			}
			if (this.WaitingProgressWidget != null)
			{
				this.WaitingProgressWidget.HideWaiting();
			}
			base.Dispose();
		}

		public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			_regimentUpgrading = regiment;
			this.WaitingProgressWidget.ShowWaiting(null);
		}

		public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			this.WaitingProgressWidget.HideWaiting();
			_regimentUpgrading = null;
		}

		public void UpgradeApplied(IRegimentPresenter regiment)
		{
		}

		public void RemainingTimeChanged()
		{
			// The indicator is shown again on every time change.
			this.WaitingProgressWidget.ShowWaiting(null);
		}
	}
}
