namespace Hero.Network
{
	/// <summary>
	/// Finishes the regiment's upgrade set.
	/// </summary>
	public class FinishRegimentUpgradeSet : StateDiffHeroMessage
	{
		public FinishRegimentUpgradeSet (string userId, string regimentId, string setId) : base (userId)
		{
			AddParameter ("regimentId", regimentId);
			// setId names the set being finished on the given regiment.
			AddParameter ("setId", setId);
		}
	}
}
