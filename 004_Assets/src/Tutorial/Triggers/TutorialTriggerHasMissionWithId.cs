namespace Tutorial.Triggers
{
	/// Returns true if a playable mission with the given id is available
	public class TutorialTriggerHasMissionWithId : ATutorialTrigger
	{
		public TutorialTriggerHasMissionWithId( string missionId)
		{
			this.missionId = missionId; 
		}
		
		public override bool ShouldFireTrigger()
		{
			foreach( var m in GameFlowManager._WorldMapController._PlayableMissions )
			{
				if( m.Value._Shire._Reachable )
				{
					// Missions in unreachable shires are ignored even if the id matches.
					if( m.Value._MissionId == missionId )
					{
						return true;
					}
				}
			}
			return false;
		}

		private string missionId;
	}
}
