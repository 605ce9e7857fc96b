namespace Hero.Network
{
	/// <summary>
	/// Applies a regiment upgrade to the regiment, at the given index of the upgrade set.
	/// </summary>
	public class UpgradeRegimentInSet : StateDiffHeroMessage
	{
		/// <summary>
		/// setIndex is sent as a string, so callers format the index themselves.
		/// </summary>
		public UpgradeRegimentInSet (string userId, string regimentId, string setIndex, string setId) : base (userId)
		{
			AddParameter ("regimentId", regimentId);
			AddParameter ("setIndex", setIndex);
			AddParameter ("setId", setId);
		}
	}
}
