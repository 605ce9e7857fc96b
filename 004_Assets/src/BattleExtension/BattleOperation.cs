namespace BattleExtension
{
	/// <summary>
	/// An operation of a battle received from the network, for a NetworkedPlayer to process.
	/// </summary>
	public class BattleOperation
	{
	}
}
