/*
 * Reports overall validity plus three specific checks: max level, supply and HC for replacement.
 */
namespace HeroUI.Presenter.Objects {

	public interface IValidityPresenter {

		bool IsValid { get; }

		bool MaxLevelReached { get; }
		bool EnoughSupply { get; }
		bool EnoughHCToReplace { get; }
	}

}
