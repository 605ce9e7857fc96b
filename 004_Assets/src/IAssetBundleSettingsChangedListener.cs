/// <summary>
/// Listener notified with the new value when cellular download permission changes.
/// </summary>
public interface IAssetBundleSettingsChangedListener
{
	void HandleOnAllowCellularDownloadChanged(bool newValue);
}
