/*
 * The stack-size icon with the number of units lost; 3 units shows "-3".
 */
namespace BattleInfoText.Types
{

    public class BITDestroyedUnitsInfo : BITGenericIconTextInfo
    {
        public BITDestroyedUnitsInfo(int units) : base(NamingConventions.Assets.StackSizeIcon(false), "-" + units)
        {
        }
    }
}
