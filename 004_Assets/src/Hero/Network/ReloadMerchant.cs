/*
 * State-diff command that reloads the merchant; the paying argument comes before userId.
 */
namespace Hero.Network
{
	public class ReloadMerchant : StateDiffHeroMessage
	{
		public ReloadMerchant (string paying, string userId) : base (userId)
		{
			AddParameter ("paying", paying);
		}
	}
}
