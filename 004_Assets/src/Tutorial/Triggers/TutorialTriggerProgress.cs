namespace Tutorial.Triggers
{
	/// Returns true if the player has won exactly the given number of campaign (PvE) battles
	public class TutorialTriggerProgress : ATutorialTrigger
	{
		public TutorialTriggerProgress( int wonBattles )
		{
			this.wonBattles = wonBattles;
		}

		public override bool ShouldFireTrigger()
		{
			// Exact equality, so this fires only at that one count and not after it.
			return GameFlowManager._MetaDataController._PvEBattleCount == wonBattles;
		}

		private int wonBattles;
	}
}
