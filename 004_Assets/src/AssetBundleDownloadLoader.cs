using System.Collections;
using HeroUI.Download;
using HeroUI.Widgets;

/// <summary>
/// The loader of the scene that missing asset bundles force (GameModule.ForceAssetBundleDownload): its download widget
/// follows the download through the game's presenters; once no asset is pending, the world map is loaded anew.
/// </summary>
public class AssetBundleDownloadLoader : GameLoader
{
    public AssetBundleDownloadWidget _downloadWidget;

    public IEnumerator Start()
    {
        // The loader is set up before the widget starts following the download.
        Init();
        _downloadWidget.Init(GameFlowManager._ViewPresenter, GameFlowManager._ActionPresenter);

        // Loading counts as finished before the download ends, so the scene shows while assets
        // arrive.
        _finishedLoading = true;
        if (_onFinishedLoading != null)
        {
            _onFinishedLoading();
        }

        // Checked once per frame; once nothing is pending, the world map loads anew.
        while (ResourceDownload.GetInstance().GetAssetsPending() > 0)
        {
            yield return null;
        }
        GameFlowManager._Instance.ReloadWorldMap();
    }
}
