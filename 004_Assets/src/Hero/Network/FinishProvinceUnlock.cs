/*
 * A message finishing the unlock of the province with the given id.
 */
namespace Hero.Network
{
	public class FinishProvinceUnlock : StateDiffHeroMessage
	{
		public FinishProvinceUnlock (string userId, string provinceId) : base (userId)
		{
			AddParameter ("provinceId", provinceId);
		}
	}
}
