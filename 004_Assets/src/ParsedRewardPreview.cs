/// <summary>
/// Reward preview: a type string plus details holding a name, rarity lists and a min/max range.
/// </summary>
public class ParsedRewardPreview
{
	public class Details
	{
		public string name;

		public string[] upgradeRarities;

		public string[] itemRarities;

		public int min;

		public int max;
	}

	public string rewardType;

	public Details details;
}
