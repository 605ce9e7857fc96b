namespace Tutorial.Triggers
{
	using UnityEngine;

	/// Returns true if the player owns the given regiment and it is not locked
	public class TutorialTriggerHasRegiment : ATutorialTrigger
	{
		public TutorialTriggerHasRegiment( string regimentId )
		{
			this.regimentId = regimentId;
		}
		
		public override bool ShouldFireTrigger()
		{
			// A missing regiments controller means false.
			if (GameFlowManager._RegimentsController != null)
			{
				var regiment = GameFlowManager._RegimentsController.GetPlayersRegiment(regimentId);
				var lockedRegiment = GameFlowManager._RegimentsController.GetLockedRegiment(regimentId);
				// The regiment must be owned and must not also be returned as locked.
				return regiment != null && lockedRegiment == null;
			}
			else
			{
				return false;
			}
		}

		private string regimentId;
	}
}
