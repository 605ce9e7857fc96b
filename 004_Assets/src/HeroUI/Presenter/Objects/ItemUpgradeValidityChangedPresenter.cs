/*
 * Turns supply-change notifications from the presenter source into calls to a single callback,
 * ignoring the changed amount. Listen and Unlisten register and unregister it with the source.
 * Dispose also clears the source reference, so any later Listen, Unlisten or Dispose call throws
 * NullReferenceException. A null callback makes notifications do nothing.
 */
using System;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
    public class ItemUpgradeValidityChangedPresenter : IDisposable, ISupplyChangeObserver
    {
        private IPresenterSource presenterSource;
        private Action onUpdateUpgradeValidity;

        public ItemUpgradeValidityChangedPresenter(IPresenterSource presenterSource, Action onUpdateUpgradeValidity)
        {
            this.onUpdateUpgradeValidity = onUpdateUpgradeValidity;
            this.presenterSource = presenterSource;
        }

        public void Unlisten()
        {
            presenterSource.UnregisterSupplyChange(this);
        }

        public void Listen()
        {
            presenterSource.RegisterSupplyChange(this);
        }

        public void Dispose()
        {
            presenterSource.UnregisterSupplyChange(this);
            presenterSource = null;
        }

        public void OnSupplyChanged (int amount) {
            if (onUpdateUpgradeValidity != null)
            {
                onUpdateUpgradeValidity();
            }
        }
    }
}
