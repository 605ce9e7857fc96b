/*
 * A message finishing the upgrade of the given item at once.
 */
namespace Hero.Network
{
	public class InstantFinishItemUpgrade : StateDiffHeroMessage
	{
		public InstantFinishItemUpgrade (string userId, string itemId) : base (userId)
		{
			AddParameter ("itemId", itemId);
		}
	}
}
