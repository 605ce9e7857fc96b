public delegate void OnAssetBundleNotDownloadedHandler();
