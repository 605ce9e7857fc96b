/*
 * The info shown when a swamp stops a move: the swamp terrain-effect icon and its localized text.
 */
namespace BattleInfoText.Types
{

    public class BITMoveStoppedSwampInfo : BITGenericIconTextInfo
    {
        public BITMoveStoppedSwampInfo() : base(NamingConventions.Assets.TerrainEffectIcon("Swamp"), LocalizationManager.GetLocalizedString("BIT_Move_Stopped_Swamp"))
        {
        }
    }
}
