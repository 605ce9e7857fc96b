/*
 * Supplies cells to a scroll table from the level presenter's battle list: one cell per battle,
 * with the last one a boss cell. Init must run before the table reloads; until then GetNumCells
 * returns 0. Cells are dequeued by reuse identifier. When none is pooled, a boss cell is created
 * from a resource path and others come from GetInstance.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandPreviewCellDataSource : AUITableViewCellSource
    {
        public BrigandIslandPreviewCell cellPrefab;

        IUnityResourceInstantiator _instantiator;
        IPVSELevelPresenter _pvsePresenter;

        public void Init(IUnityResourceInstantiator instantiator, IPVSELevelPresenter presenter)
        {
            _instantiator = instantiator;
            _pvsePresenter = presenter;
        }

        public override int GetNumCells()
        {
            if (_pvsePresenter != null && _pvsePresenter.LevelPreviewData != null &&
                _pvsePresenter.LevelPreviewData.battles != null)
            {
                return _pvsePresenter.LevelPreviewData.battles.Count;
            }
            return 0;
        }

        public override float GetHeightForCellAtIndex(int index)
        {
            if (cellPrefab != null)
            {
                // The extent is the prefab child's width plus the gap, so 200 gives 225.
                return cellPrefab.ChildWidget.width + 25; // 25 separation between widgets in the table
            }
            // Falls back to 1 when no prefab is assigned.
            return 1;
        }

        public override IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index)
        {
            // The last index is the boss cell: with five battles that is index 4, and with one
            // battle the only cell is a boss cell.
            bool isBossCell = index == GetNumCells() - 1;
            
            BrigandIslandPreviewCell cell = scrollView.DequeueCellWithReuseIdentifier(
                isBossCell ? BrigandIslandPreviewCell.BossClassReuseIdentifier : BrigandIslandPreviewCell.ClassReuseIdentifier
                ) as BrigandIslandPreviewCell;

            if (cell == null) 
            {
                if (isBossCell)
                {
                    cell = _instantiator.CreateInstanceFromPath<BrigandIslandPreviewCell>(
                        LoadingConstants.BRIGAND_ISLAND_OPEN_PREVIEW_BOSS_CELL);
                }
                else
                {
                    cell = _instantiator.GetInstance<BrigandIslandPreviewCell>();
                }
            }

            // A cell is filled only when it exists and the index is within the battle list;
            // otherwise it is returned as is, possibly null.
            if (cell != null && index < _pvsePresenter.LevelPreviewData.battles.Count)
            {
                PVSEMetaDataBattle metaData = _pvsePresenter.LevelPreviewData.battles[index];
                if (metaData != null)
                {
                    cell.Show(scrollView, metaData, index);
                }
                else
                {
                    // A null battle entry is logged, and the cell is returned without Show,
                    // keeping whatever it showed before.
                    DebugLog.Error("No mission for index '{0}'", index);
                }
            }
            return cell;
        }
    }
}
