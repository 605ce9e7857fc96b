namespace Hero.Network
{
	/// <summary>
	/// What the finish battle request carries: the shire and mission fought and the battle's results; the rewards
	/// come back as the redeemable of the request's uuid.
	/// </summary>
	public class FinishBattlePayload
	{
		/// <summary>
		/// Also the key under which the battle's rewards come back.
		/// </summary>
		public string uuid;
		public string shireId;
		public string missionId;
		public BattleResultsPayload battleResults;
	}
}
