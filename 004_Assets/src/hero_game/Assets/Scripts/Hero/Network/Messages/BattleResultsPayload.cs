using System.Collections.Generic;

namespace Hero.Network
{
	/// <summary>
	/// A battle's results as sent to the backend: each player's regiments (by player id, then regiment id).
	/// </summary>
	public class BattleResultsPayload
	{
		public Dictionary<string, Dictionary<string, BattleRegimentPayload>> regiments;
	}
}
