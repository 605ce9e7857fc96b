namespace Tutorial.Triggers
{
	/// If the player has the specified feature
	public class TutorialTriggerHasFeature : ATutorialTrigger
	{
		public TutorialTriggerHasFeature( FeatureType featureType )
		{
			this.featureType = featureType;
		}
		
		/// If the player has the specified feature
		public override bool ShouldFireTrigger()
		{
			// _FeaturesUnlockController must exist whenever this is checked.
			return GameFlowManager._FeaturesUnlockController.IsFeatureUnlocked(featureType);
		}

		private FeatureType featureType;
	}
}
