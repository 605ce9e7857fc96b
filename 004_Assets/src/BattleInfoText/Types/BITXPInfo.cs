/*
 * No icon; the text reads "+25 XP" for an xp of 25.
 */
namespace BattleInfoText.Types
{

    public class BITXPInfo : BITGenericIconTextInfo
    {
        public BITXPInfo(int xp) : base(string.Empty, string.Format("+{0} XP", xp))
        {
        }
    }
}
