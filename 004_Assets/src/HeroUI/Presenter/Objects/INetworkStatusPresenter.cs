/*
 * The current network status plus observer registration. UnregisterAll removes observers in bulk,
 * next to the single-observer pair.
 */
using Hero.Network;

namespace HeroUI.Presenter.Objects
{
    public interface INetworkStatusPresenter
    {
        NetworkStatus Status { get; }

        void RegisterObserver(INetworkStatusObserver observer);
        void UnregisterObserver(INetworkStatusObserver observer);
        void UnregisterAll();
    }
}
