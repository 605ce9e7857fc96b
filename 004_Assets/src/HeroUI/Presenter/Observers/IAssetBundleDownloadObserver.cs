/*
 * Receives asset bundle download progress as remaining and total counts of assets and bytes, and
 * whether the network allows downloading now.
 */
namespace HeroUI.Presenter.Observers {
	public interface IAssetBundleDownloadObserver {

		void HandleOnProgressChanged(int remainingAssets, int totalAssets, int remainingBytes, int totalBytes);

		void OnNetworkChanged(bool isDownloadingNow);
	}
}
