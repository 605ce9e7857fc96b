/*
 * Table cell showing one battle's mission preview in the Brigand Island list. Boss and normal
 * cells share this class but return different reuse identifiers, chosen by IsBossCell, so the
 * table pools them apart. Show switches the mission widget's anchors to update on enable, then has
 * the missions service fill it for the given battle and index.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandPreviewCell : UIWidget<TableSeparatorCell>, IUITableViewCell
    {
        const int LOCK_INDEX = 4;
        
        public bool IsBossCell = false;        
        
        public static readonly string ClassReuseIdentifier = "BrigandIslandPreviewCell";
        public static readonly string BossClassReuseIdentifier = "BrigandIslandBossPreviewCell";
        public string ReuseIdentifier { get { return IsBossCell ? BossClassReuseIdentifier : ClassReuseIdentifier; } }

        public global::UIWidget Widget
        {
            get
            {
                return gameObject.GetComponent<global::UIWidget>();
            }
        }

        public global::UIWidget ChildWidget
        {
            get
            {
                // GetComponentInChildren also searches this GameObject, so this returns the same
                // widget as Widget when the root has one.
                return gameObject.GetComponentInChildren<global::UIWidget>();
            }
        }
        
        public void Show(UIScrollTableView scrollView, PVSEMetaDataBattle battleMetaData, int index)
        {
            MissionWidget.AnchorUpdateStrategy = UIRect.AnchorUpdate.OnEnable;
            ScreenServices.Instance.Missions.ShowMissionBriefingPreview(MissionWidget, battleMetaData, index);
        }

        public BattleMissionPreviewWidget MissionWidget;
    }
}
