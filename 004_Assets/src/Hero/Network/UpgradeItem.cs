/*
 * State-diff command that upgrades one of the user's items by id.
 */
namespace Hero.Network
{
	public class UpgradeItem : StateDiffHeroMessage
	{
		public UpgradeItem (string userId, string itemId) : base (userId)
		{
			AddParameter ("itemId", itemId);
		}
	}
}
