/*
 * Splits upgrades into stat, bonus and ability kinds, and IUpgradePresenter reports one of them.
 */
namespace HeroUI.Presenter.Objects {

	public enum UpgradeSubcategory {
		Stats,
		Bonus,
		Ability
	}

}
