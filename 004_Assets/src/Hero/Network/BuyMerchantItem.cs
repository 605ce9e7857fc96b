/*
 * A message carrying the id of the merchant item the user buys.
 */
namespace Hero.Network
{
	public class BuyMerchantItem : StateDiffHeroMessage
	{
		public BuyMerchantItem (string userId, string itemId) : base (userId)
		{
			AddParameter ("itemId", itemId);
		}
	}
}
