namespace Tutorial.Triggers
{
	/// Returns true if the last mission played is the given one and ended with the given result
	public class TutorialTriggerReturnedFromMission : ATutorialTrigger
	{
		public TutorialTriggerReturnedFromMission( string missionId, string result )
		{
			this.missionId = missionId;
			this.result = result;
		}

		public override bool ShouldFireTrigger()
		{
			TutorialController tutorial = GameFlowManager._TutorialController;
			// Both values must match. Unset last values (null) match only a null mission id or
			// result.
			return missionId == tutorial.LastMissionId && result == tutorial.LastMissionResult;
		}

		private string missionId;
		private string result;
	}
}
