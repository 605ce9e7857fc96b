namespace Hero.Network
{
	/// <summary>
	/// Destroys the given amount of a regiment upgrade (training card) of the inventory.
	/// </summary>
	public class DestroyRegimentUpgrade : StateDiffHeroMessage
	{
		public DestroyRegimentUpgrade (string userId, string upgradeId, int amount) : base (userId)
		{
			// Parameter names are the keys the backend reads; keep them unchanged.
			AddParameter ("upgradeId", upgradeId);
			AddParameter ("amount", amount);
		}
	}
}
