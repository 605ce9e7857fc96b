/*
 * A message collecting the daily login rewards named by the given uuid.
 */
namespace Hero.Network.Endpoint
{
	public class CollectDailyLoginRewards : StateDiffHeroMessage
	{
		public CollectDailyLoginRewards (string userId, string uuid) : base (userId)
		{
			AddParameter ("uuid", uuid);
		}
	}
}
