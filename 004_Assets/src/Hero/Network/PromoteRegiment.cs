/*
 * State-diff command that promotes one of the user's regiments by id.
 */
namespace Hero.Network
{
	public class PromoteRegiment : StateDiffHeroMessage
	{
		public PromoteRegiment (string userId, string regimentId) : base (userId)
		{
			AddParameter ("regimentId", regimentId);
		}
	}
}
