namespace Hero.Network.Endpoint
{
	/// <summary>
	/// Resolves a subscription's pending action (a shipment of rewards, or its end), named by its uuid.
	/// </summary>
	public class CollectSubscriptionRewards : StateDiffHeroMessage
	{
		public CollectSubscriptionRewards (string userId, string uuid) : base (userId)
		{
			// The uuid is the pending action's, not one made here.
			AddParameter ("uuid", uuid);
		}
	}
}
