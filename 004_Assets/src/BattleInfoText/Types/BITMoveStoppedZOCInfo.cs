/*
 * The info shown when battlefield control stops a move: its terrain-effect icon and its localized
 * text.
 */
namespace BattleInfoText.Types
{

    public class BITMoveStoppedZOCInfo : BITGenericIconTextInfo
    {
        public BITMoveStoppedZOCInfo() : base(NamingConventions.Assets.TerrainEffectIcon("BattleFieldControl"), LocalizationManager.GetLocalizedString("BIT_Move_Stopped_ZOC"))
        {
        }
    }
}
