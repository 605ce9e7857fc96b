/*
 * A message carrying the regiment and the item to equip on it.
 */
namespace Hero.Network
{
	public class EquipItem : StateDiffHeroMessage
	{
		public EquipItem (string userId, string regimentId, string itemId) : base (userId)
		{
			AddParameter ("regimentId", regimentId);
			AddParameter ("itemId", itemId);
		}
	}
}
