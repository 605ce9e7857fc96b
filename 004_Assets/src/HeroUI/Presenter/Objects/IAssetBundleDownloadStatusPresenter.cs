/*
 * Reports download progress for asset bundles, counted both in assets and in bytes. It offers
 * paired observer registration for updates, a Wi-Fi availability check, and a Cancel call.
 */
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
    public interface IAssetBundleDownloadStatusPresenter
    {
        float CurrentProgress { get; }
        int CurrentLoadingAsset { get; }
        int TotalAssetsToLoad { get; }
        int RemainingAssetsToLoad { get; }
        int BytesPending { get; }
        int TotalBytes { get; }

        void RegisterObserver(IAssetBundleDownloadObserver observer);
        void UnRegisterObserver(IAssetBundleDownloadObserver observer);

        bool IsWifiAvailable { get; }
        void Cancel();
    }
}
