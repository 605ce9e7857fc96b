/*
 * Posts a session-signed request to api/user/{userId}/collect_expedition_rewards with the
 * transaction id under "uuid", with RequestStateDiff set.
 */
namespace Hero.Network
{
	public class CollectExpeditionRewards : DictionaryHeroMessage
	{
		public CollectExpeditionRewards (string userId, string txUUID) : base (userId)
		{
            AddParameter("uuid", txUUID);
		}

	    #region IHeroMessage

		public override bool AddSessionAuth {
			get {
				return true;
			}
		}

	    public override bool RequestStateDiff
		{
			get
			{
				return true;
			}
		}

	    #endregion
	}
}
