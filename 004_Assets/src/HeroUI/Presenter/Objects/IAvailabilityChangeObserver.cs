/*
 * A waiting-time observer that is also notified of availability changes;
 * IShopItemPresenter.RegisterAvailabilityChanges accepts it.
 */
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
    public interface IAvailabilityChangeObserver : IWaitingTimeObserver
    {
        void AvailabilityChanged();
    }
}
