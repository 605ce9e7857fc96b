/*
 * A message carrying the regiment id and the consumable id, for applying that consumable to that
 * regiment.
 */
namespace Hero.Network
{
	public class ApplyConsumable : StateDiffHeroMessage
	{
		public ApplyConsumable (string userId, string regimentId, string consumableId) : base (userId)
		{
			AddParameter ("regimentId", regimentId);
			AddParameter ("consumableId", consumableId);
		}
	}
}
