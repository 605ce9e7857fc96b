namespace BattleInfoText
{
    using BattleInfoText.Viewers;

    // A battle info text's data: it asks the visitor (the BIT system) for the viewer that shows it.
    public interface IBITDisplayInfo
    {
        /// <summary>
        /// Double dispatch: each info calls the visitor overload for its own static type.
        /// </summary>
        BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key);
    }
}
