using System.Collections.Generic;

namespace Hero.Network
{
	/// <summary>
	/// A regiment in the battle results sent to the backend: the ids of the items it takes home.
	/// </summary>
	public class BattleRegimentPayload
	{
		/// <summary>
		/// Serialized by JsonMapper, so the field name is the JSON key sent.
		/// </summary>
		public List<string> itemIds;
	}
}
