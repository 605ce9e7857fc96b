using HeroUI.Widgets;

/// <summary>
/// The loader of the scene that missing asset bundles force (GameModule.ForceAssetBundleDownload): its download widget
/// follows the download through the game's presenters.
/// </summary>
public class AssetBundleDownloadLoader : GameLoader
{
    public AssetBundleDownloadWidget _downloadWidget;

    public void Start()
    {
        Init();
        _downloadWidget.Init(GameFlowManager._ViewPresenter, GameFlowManager._ActionPresenter);

        _finishedLoading = true;
        if (_onFinishedLoading != null)
        {
            _onFinishedLoading();
        }
    }
}
