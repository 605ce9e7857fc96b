
/*
 * Exposes which FeatureType a feature tooltip presents.
 */
namespace HeroUI.Tooltips {

	public interface IFeaturePresenter {
		FeatureType FeatureType { get; }
	}

}
