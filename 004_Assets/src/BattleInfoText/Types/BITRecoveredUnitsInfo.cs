/*
 * The stack-size icon with the number of units regained; 2 units shows "+2".
 */
namespace BattleInfoText.Types
{

    public class BITRecoveredUnitsInfo : BITGenericIconTextInfo
    {
        public BITRecoveredUnitsInfo(int units) : base(NamingConventions.Assets.StackSizeIcon(false), "+" + units)
        {
        }
    }
}
