/*
 * A resource granted or spent. The icon and the amount are read from the presenter on each access,
 * so they reflect its current values.
 */
namespace BattleInfoText.Types
{
    using BattleInfoText.Viewers;
    using HeroUI.Presenter.Objects;

    // A resource granted or spent: its icon and signed amount.
    public class BITResourceInfo : IBITDisplayInfo
    {
        public BITResourceInfo(IResourcePresenter resource, bool grant)
        {
            Resource = resource;
            Grant = grant;
        }

        public IResourcePresenter Resource { get; private set; }

        public bool Grant { get; private set; }

        public string Icon
        {
            get { return Resource.IconName; }
        }

        public string AmountString
        {
            // The sign comes from Grant, not from the amount, and the int cast drops any fraction:
            // an amount of 12.7 that is granted shows "+12".
            get { return (Grant ? "+" : "-") + (int)Resource.Amount; }
        }

        public BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
        {
            return visitor.GetViewerForRenderKey(this, key);
        }
    }
}
