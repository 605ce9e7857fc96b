/*
 * Shows asset bundle download progress and a cellular download toggle. Init subscribes to the
 * status presenter and to AssetBundleSettings, then draws the current state once; Dispose removes
 * both subscriptions. Progress, network and setting changes arrive as callbacks. The toggle's two
 * handlers only pass the new setting on to the action presenter.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class AssetBundleDownloadWidget : HeroUIWidget, IAssetBundleDownloadObserver, IAssetBundleSettingsChangedListener
	{
		private IActionPresenter actionPresenter;
		private Presenter.Objects.IAssetBundleDownloadStatusPresenter statusPresenter;

		public UISlider CellularToggle;
		public UIProgressBar ProgressBar;
		public UILabel ProgressLabel;
		public GameObject ProgressBarObject;
		public GameObject RetryButtonObject;

		public void Init(IViewPresenter viewPresenter, IActionPresenter actionPresenter)
		{
			this.actionPresenter = actionPresenter;
			this.statusPresenter = viewPresenter.GetAssetBundleDownloadStatus();
			this.statusPresenter.RegisterObserver(this);
			
			AssetBundleSettings.AddAssetBundleSettingsChangedListener(this);

			// Draws the presenter's current values once, through the same handlers that the
			// callbacks use.
			HandleOnProgressChanged(statusPresenter.CurrentLoadingAsset, statusPresenter.TotalAssetsToLoad, statusPresenter.BytesPending, statusPresenter.TotalBytes);
			OnNetworkChanged(statusPresenter.IsWifiAvailable);
		}

		public override void Dispose()
		{
			// Both subscriptions are removed before base.Dispose, so neither source calls back
			// into a disposed widget.
			AssetBundleSettings.RemoveAssetBundleSettingsChangedListener(this);
			statusPresenter.UnRegisterObserver(this);
			statusPresenter = null;
			base.Dispose();
		}

		public void HandleOnAllowCellularDownloadToggle()
		{
			//The new value should be oposite to the current
			bool newValue = !AssetBundleSettings.IsCellularDownloadAllowed();
			actionPresenter.AllowAssetBundleCellularDownload(newValue);
		}
		
		public void HandleOnAllowCellularDownloadSwipe()
		{
			//The new slider value determines the new legacy value
			bool newValue = CellularToggle.value == 1f;
			actionPresenter.AllowAssetBundleCellularDownload(newValue);
		}

		public void HandleOnProgressChanged(int remainingAssets, int totalAssets, int remainingBytes, int totalBytes)
		{
			if (totalBytes > 0)
			{
				string progressLabelText = LocalizationManager.GetLocalizedStringWithFormat("ForceAssetDownload_DownloadProgress_text",
					humanReadableByteCount(totalBytes - remainingBytes), humanReadableByteCount(totalBytes));
				ProgressLabel.text = progressLabelText;
				
				// This is the fraction downloaded: 250 bytes left of 1000 gives 0.75.
				ProgressBar.value = 1.0f - (float) remainingBytes / totalBytes;
			}
			else
			{
				// When totalBytes is zero or less, the bar stays empty and the init text is used;
				// with zero bytes both sizes format as "0 B".
				string progressLabelText = LocalizationManager.GetLocalizedStringWithFormat("ForceAssetDownload_DownloadProgress_init",
					humanReadableByteCount(totalBytes - remainingBytes), humanReadableByteCount(totalBytes));
				ProgressLabel.text = progressLabelText;
				
				ProgressBar.value = 0f;
			}
			
			// This only hides the bar. It is not shown again here while assets remain;
			// OnNetworkChanged is what shows it.
			if (remainingAssets <= 0)
			{
				ProgressBarObject.SetActive(false);
			}
		}
		public void OnNetworkChanged(bool isDownloadingNow)
		{
			DebugLog.Info("WIFI changed: {0}", isDownloadingNow);
			RetryButtonObject.SetActive(!isDownloadingNow);
			ProgressBarObject.SetActive(isDownloadingNow);
		}
		
		/// <summary>
		/// Picks the largest 1024-based unit that does not exceed the value. For example, 1536
		/// bytes gives exp 1, prefix "k" and "1.5 kB". Values under 1024, including zero, print as
		/// plain bytes.
		/// </summary>
		private static string humanReadableByteCount(long bytes)
		{
			int kb = 1024;
			
			if (bytes < kb)
				return bytes + " B";
			int exp = (int) (Math.Log(bytes) / Math.Log(kb));
			string pre = ("kMGTPE").Substring(exp - 1, 1);
			return String.Format("{0:0.0} {1}B", bytes / Math.Pow(kb, exp), pre);
		}

		public void HandleOnAllowCellularDownloadChanged(bool newValue)
		{
			// Mirrors the setting on the slider as 1 or 0, the same values
			// HandleOnAllowCellularDownloadSwipe reads back.
			CellularToggle.value = newValue ? 1 : 0;
		}

		private void Update()
		{
			// Unity reports the Android back button as Escape, so pressing it while this widget is
			// active quits the application.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				DebugLog.Info("Android Back Button pressed in Downloader");
				Application.Quit();
			}
		}
	}

}
