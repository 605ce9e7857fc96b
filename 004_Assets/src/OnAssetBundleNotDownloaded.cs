/// <summary>
/// Parameterless void delegate type for handling an asset bundle that was not downloaded.
/// </summary>
public delegate void OnAssetBundleNotDownloadedHandler();
