using HeroLinq;

namespace Tutorial.Triggers
{
	using HeroUI.Presenter.Objects;
	
	/// Returns true if the inspected item has a positive value for the given stat
	public class TriggerInspectedItemHasAttribute : ATutorialTrigger
	{
		public TriggerInspectedItemHasAttribute(StatType statType)
		{
			this.statType = statType; 
		}
		
		public override bool ShouldFireTrigger()
		{
			// InspectedItemStats must be set whenever this trigger is checked.
			var stats = GameFlowManager._TutorialController.InspectedItemStats;
			bool hasAttribute = false;
			IStatPresenter statPresenter;
			if(stats.Stats.TryGetValue(statType, out statPresenter) ) 
			{
				// A stat that is missing, zero or negative counts as not present.
				hasAttribute = statPresenter.Value > 0;
			}
			return hasAttribute;
		}

		private StatType statType;
	}
}
