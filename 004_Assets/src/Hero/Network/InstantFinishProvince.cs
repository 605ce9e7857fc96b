/*
 * A message instantly finishing the province with the given id.
 */
namespace Hero.Network
{
	public class InstantFinishProvince : StateDiffHeroMessage
	{
		public InstantFinishProvince (string userId, string provinceId) : base (userId)
		{
			AddParameter ("provinceId", provinceId);
		}
	}
}
