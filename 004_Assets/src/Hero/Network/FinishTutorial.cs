/*
 * A message marking the tutorial with the given id as finished.
 */
namespace Hero.Network
{
	public class FinishTutorial : StateDiffHeroMessage
	{
		public FinishTutorial (string userId, string tutorialId) : base (userId)
		{
			AddParameter ("tutorialId", tutorialId);
		}
	}
}
