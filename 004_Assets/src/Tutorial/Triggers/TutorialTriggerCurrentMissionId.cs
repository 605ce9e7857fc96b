/*
 * Fires when the current mission's id equals the configured id.
 */
namespace Tutorial.Triggers
{
	/// Returns true if the current mission has the given id
	public class TutorialTriggerCurrentMissionId : ATutorialTrigger
	{
		public TutorialTriggerCurrentMissionId(string missionId)
		{
			this.missionId = missionId; 
		}
		
		public override bool ShouldFireTrigger()
		{
			// Starting from an empty string means that a missing mission or a null id is compared
			// as empty, so only an empty configured id matches it.
			string currentId = string.Empty;
			if (GameFlowManager._CurrentMission != null && GameFlowManager._CurrentMission._MissionId != null)
			{
				currentId = GameFlowManager._CurrentMission._MissionId;
			}
			return currentId.Equals (this.missionId);
		}

		private string missionId;
	}
}
