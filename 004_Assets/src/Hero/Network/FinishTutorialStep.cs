/*
 * A message marking one step of a tutorial as finished, sent with both ids.
 */
namespace Hero.Network
{
	public class FinishTutorialStep : StateDiffHeroMessage
	{
		public FinishTutorialStep (string userId, string tutorialId, string stepId) : base (userId)
		{
			AddParameter ("tutorialId", tutorialId);
			AddParameter ("stepId", stepId);
		}
	}
}
