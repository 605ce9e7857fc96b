/*
 * A callback that receives the new NetworkStatus.
 */
using Hero.Network;

namespace HeroUI.Presenter.Objects
{
    public interface INetworkStatusObserver
    {
        void OnNetworkStatusChanged(NetworkStatus newStatus);
    }
}
