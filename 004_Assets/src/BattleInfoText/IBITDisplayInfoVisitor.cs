/*
 * The BIT system's side of a double dispatch: each info's GetViewerForRenderKeyAccept passes
 * itself to the overload for its own class. The visitor therefore chooses a viewer from the info's
 * class and the render key, without any type checks.
 */
namespace BattleInfoText
{
    using BattleInfoText.Types;
    using BattleInfoText.Viewers;

    public interface IBITDisplayInfoVisitor
    {
        BITViewer GetViewerForRenderKey(BITDamageInfo info, string key);
        BITViewer GetViewerForRenderKey(BITCritDamageInfo info, string key);
        BITViewer GetViewerForRenderKey(BITBonusDamageInfo info, string key);
        /// <summary>
        /// Also reached by BITGenericIconTextInfo subclasses that don't override the accept method,
        /// such as the ability, move-stopped, unit-count and XP infos.
        /// </summary>
        BITViewer GetViewerForRenderKey(BITGenericIconTextInfo info, string key);
        BITViewer GetViewerForRenderKey(BITLootWagonTextInfo info, string key);
        BITViewer GetViewerForRenderKey(BITLootWagonTextFail info, string key);
        BITViewer GetViewerForRenderKey(BITMortarChargingInfo info, string key);
        BITViewer GetViewerForRenderKey(BITResourceInfo info, string key);
    }
}
