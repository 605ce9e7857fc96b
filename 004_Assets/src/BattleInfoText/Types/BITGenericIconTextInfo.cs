namespace BattleInfoText.Types
{
    using BattleInfoText.Viewers;

    // An info text with an icon: what stopped a move, an ability used, units recovered or lost, xp, a rule.
    public class BITGenericIconTextInfo : IBITDisplayInfo
    {
        public BITGenericIconTextInfo(string icon, string text)
        {
            Icon = icon;
            Text = text;
        }

        public string Icon { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Not virtual: subclasses without their own Accept all reach the generic icon-text
        /// overload.
        /// </summary>
        public BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
        {
            return visitor.GetViewerForRenderKey(this, key);
        }
    }
}
