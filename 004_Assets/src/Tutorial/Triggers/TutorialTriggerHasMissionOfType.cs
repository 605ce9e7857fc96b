namespace Tutorial.Triggers
{
	/// Returns true if one or more playable missions of the specified battle type are available
	public class TutorialTriggerHasMissionOfType : ATutorialTrigger
	{
		public TutorialTriggerHasMissionOfType( string battleType, int minimumNumber = 1)
		{
			this.battleType = battleType; 
			this.minimumNumber = minimumNumber;
		}
		
		/// If the player has at least %minimumNumber% missions of the specified type
		public override bool ShouldFireTrigger()
		{
			// Only missions whose shire is reachable are counted, and a null or empty battleType
			// counts all of them. Even with minimumNumber 0, at least one such mission is needed.
			// With minimumNumber 2, the loop stops at the second match.
			int count = 0;
			foreach( var m in GameFlowManager._WorldMapController._PlayableMissions )
			{
				if( m.Value._Shire._Reachable )
				{
					if( string.IsNullOrEmpty( battleType ) || m.Value._BattleType.Equals( battleType ) )
					{
						count++;
						if( count >= minimumNumber )
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private string battleType;
		private int minimumNumber;
	}
}
