namespace Tutorial.Triggers
{
	/// Returns true if the rewards the player last received hold one of the given type
	public class TutorialTriggerReceivedReward : ATutorialTrigger
	{
		public TutorialTriggerReceivedReward( RewardType rewardType )
		{
			this.rewardType = rewardType;
		}

		public override bool ShouldFireTrigger()
		{
			var rewards = GameFlowManager._TutorialController.Rewards;
			// No recorded rewards means no fire. Otherwise a single reward of the type is enough.
			if( rewards == null )
			{
				return false;
			}
			foreach( Reward reward in rewards )
			{
				if( reward.RewardType == rewardType )
				{
					return true;
				}
			}
			return false;
		}

		private RewardType rewardType;
	}
}
