using System.Collections.Generic;

namespace Hero.Network
{
	/// <summary>
	/// A battle's results as sent to the backend: whether the player won, and each player's regiments (by player id,
	/// then regiment id).
	/// </summary>
	public class BattleResultsPayload
	{
		/// <summary>
		/// Serialized into the POST payload; renaming a field renames its JSON key.
		/// </summary>
		public bool isVictory;
		public Dictionary<string, Dictionary<string, BattleRegimentPayload>> regiments;
	}
}
