/*
 * Wraps a ResourceDownload so UI views can show download progress and subscribe to its events.
 * Registering an observer hooks two of its handlers to the download's events and switches the
 * download to foreground mode. Unregistering detaches them and, once the count of registered
 * observers reaches zero, switches back to background mode.
 */
using HeroUI.Download;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// Asset bundle download status presenter.
	/// </summary>
	public class AssetBundleDownloadStatusPresenter : IAssetBundleDownloadStatusPresenter
	{
		private readonly ResourceDownload context;
		/// <summary>
		/// Counts the observers.
		/// </summary>
		/// <value>The count observers.</value>
		int countObservers;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:HeroUI.Presenter.Objects.AssetBundleDownloadStatusPresenter"/> class.
		/// </summary>
		/// <param name="context">The context to get the informations required.</param>
		public AssetBundleDownloadStatusPresenter(ResourceDownload context)
		{
			this.context = context;
		}

		public void RegisterObserver(IAssetBundleDownloadObserver observer)
		{
			this.context.OnAssetStatusChanged += observer.HandleOnProgressChanged;
			this.context.OnNetworkChanged += observer.OnNetworkChanged;

			// The count is incremented on every call, so every registration, not just the first,
			// calls SwitchToForegroundMode.
			if(++countObservers > 0)
			{
				context.SwitchToForegroundMode();
			}
		}

		/// <summary>
		/// Must get the same observer instance that was registered, since handlers are removed by
		/// matching that instance's delegates.
		/// </summary>
		public void UnRegisterObserver(IAssetBundleDownloadObserver observer)
		{
			this.context.OnAssetStatusChanged -= observer.HandleOnProgressChanged;
			this.context.OnNetworkChanged -= observer.OnNetworkChanged;

			if(--countObservers <= 0)
			{
				context.SwitchToBackgroundMode();
			}
		}

		public int RemainingAssetsToLoad {
			get {
				return this.context.GetAssetsPending();
			}
		}

		public float CurrentProgress {
			get {
				if (this.context.GetAssetsPending() <= 0)
					return 1;
				// With 10 total and 4 pending this gives (10 − 4) / 10 = 0.6; the float cast keeps
				// the division from truncating to 0.
				return (float)(this.context.GetAssetsTotal() - this.context.GetAssetsPending()) / this.context.GetAssetsTotal();
			}
		}

		public int CurrentLoadingAsset {
			get {
				// Returns the pending count, the same value as RemainingAssetsToLoad.
				return this.context.GetAssetsPending();
			}
		}

		public int TotalAssetsToLoad {
			get {
				return this.context.GetAssetsTotal();
			}
		}

		public int BytesPending {
			get {
				return this.context.GetBytesPending();
			}
		}

		public int TotalBytes {
			get {
				return this.context.GetBytesTotal();
			}
		}

		public bool IsWifiAvailable {
			get {
				return this.context.IsWifiAvailable();
			}
		}

		public void Cancel()
		{
			this.context.Cancel();
		}
	}
}
