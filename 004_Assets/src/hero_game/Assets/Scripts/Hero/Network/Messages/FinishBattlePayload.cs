namespace Hero.Network
{
	/// <summary>
	/// What the finish battle request carries: the battle's results.
	/// </summary>
	public class FinishBattlePayload
	{
		public BattleResultsPayload battleResults;
	}
}
