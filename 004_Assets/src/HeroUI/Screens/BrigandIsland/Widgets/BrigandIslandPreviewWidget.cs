/*
 * Points the preview data source at its presenter, reloads the scroll table so cells are rebuilt
 * from that data, and recenters it when the scroll view has a UICenterOnChild component.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandPreviewWidget: UIWidget<BrigandIslandPreviewWidget>
    {
        public BrigandIslandPreviewCellDataSource CellDataSource;
        public UIScrollTableView ScrollView;

        public void Init(IUnityResourceInstantiator instantiator, IPVSELevelPresenter presenter)
        {
            CellDataSource.Init(instantiator, presenter);
            ScrollView.Reload(false);
            
            UICenterOnChild centered = ScrollView.gameObject.GetComponent<UICenterOnChild>();
            if (centered != null)
            {
                centered.Recenter();
            }
        }
    }
}
