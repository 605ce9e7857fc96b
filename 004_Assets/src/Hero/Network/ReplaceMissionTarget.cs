/*
 * State-diff command that replaces a shire's mission target, passing force as a boolean parameter.
 */
namespace Hero.Network
{
	public class ReplaceMissionTarget : StateDiffHeroMessage
	{
		public ReplaceMissionTarget (string userId, string shireId, bool force) : base (userId)
		{
			AddParameter ("shireId", shireId);
			AddParameter ("force", force);
		}
	}
}
