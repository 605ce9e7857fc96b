/*
 * State-diff command that unlocks one of the user's provinces by id.
 */
namespace Hero.Network
{
	public class UnlockProvince : StateDiffHeroMessage
	{
		public UnlockProvince (string userId, string provinceId) : base (userId)
		{
			AddParameter ("provinceId", provinceId);
		}
	}
}
