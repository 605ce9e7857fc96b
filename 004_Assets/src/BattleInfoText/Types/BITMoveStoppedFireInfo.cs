/*
 * The info shown when fire stops a move: the fire terrain-effect icon and its localized text.
 */
namespace BattleInfoText.Types
{

    public class BITMoveStoppedFireInfo : BITGenericIconTextInfo
    {
        public BITMoveStoppedFireInfo() : base(NamingConventions.Assets.TerrainEffectIcon("Fire"), LocalizationManager.GetLocalizedString("BIT_Move_Stopped_Fire"))
        {
        }
    }
}
