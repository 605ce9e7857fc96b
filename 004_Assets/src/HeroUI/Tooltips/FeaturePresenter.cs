/*
 * Holds the feature type that the feature overloads pass to FeatureRewardTooltipDisplay.
 */
namespace HeroUI.Tooltips
{
	public class FeaturePresenter : IFeaturePresenter
	{
		public FeaturePresenter(FeatureType featureType)
		{
			FeatureType = featureType;
		}

		#region IFeaturePresenter
		public FeatureType FeatureType { get; private set; }
		#endregion
	}
}
