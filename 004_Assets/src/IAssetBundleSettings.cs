public interface IAssetBundleSettings
{
	/// <summary>
	/// Registration pair for listeners that receive the cellular-download change callback.
	/// </summary>
	void AddAssetBundleSettingsChangedListener(IAssetBundleSettingsChangedListener listener);
	void RemoveAssetBundleSettingsChangedListener(IAssetBundleSettingsChangedListener listener);

	// use to turn the setting on or off
	void AllowCellularDownload(bool value);

	// to check settings
	bool IsCellularDownloadAllowed();
}
