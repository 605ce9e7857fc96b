namespace Tutorial.Triggers
{
	/// Returns true if the current mission is played on a particular map
	public class TutorialTriggerCurrentMapId : ATutorialTrigger
	{
		public TutorialTriggerCurrentMapId(string mapId)
		{
			this.mapId = mapId; 
		}
		
		public override bool ShouldFireTrigger()
		{
			if (GameFlowManager._CurrentMission == null)
				return false;
			string missionId = GameFlowManager._CurrentMission._MapId;
			// string.Equals is an ordinal, case-sensitive match against the mission's map id.
			return missionId != null && missionId.Equals(this.mapId);
		}

		private string mapId;
	}
}
