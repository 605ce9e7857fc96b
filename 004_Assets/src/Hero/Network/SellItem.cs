/*
 * State-diff command that sells one of the user's items by id.
 */
namespace Hero.Network
{
	public class SellItem : StateDiffHeroMessage
	{
		public SellItem (string userId, string itemId) : base (userId)
		{
			AddParameter ("itemId", itemId);
		}
	}
}
