/*
 * A message mounting the assault on the level with the given id.
 */
namespace Hero.Network
{
	public class MountPvseAssault : StateDiffHeroMessage
	{
		public MountPvseAssault (string userId, string levelId) : base (userId)
		{
			AddParameter ("levelId", levelId);
		}
	}
}
