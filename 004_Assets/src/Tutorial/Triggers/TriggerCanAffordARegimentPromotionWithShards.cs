namespace Tutorial.Triggers
{
	using HeroUI.Presenter.Objects;

	/// Returns true if the player can afford a promotion for one of the unlocked regiments
	public class TriggerCanAffordARegimentPromotionWithShards : ATutorialTrigger
	{
		public TriggerCanAffordARegimentPromotionWithShards()
		{
		}

		public override bool ShouldFireTrigger()
		{
			// With no view presenter this is always false.
			var viewPresenter = GameFlowManager._ViewPresenter;
			if( viewPresenter != null )
			{
				// Locked regiments are never checked; the first affordable promotion is enough.
				foreach(IRegimentPresenter regiment in viewPresenter.GetUnlockedPlayerRegiments() )
				{
					if(regiment.IsPromotionAvailableAndAffordable())
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
