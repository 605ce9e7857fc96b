/*
 * Gives the reason a cell reloads: an upgrade started, an upgrade finished, or any other cause.
 */
namespace HeroUI.Screens.DrillSergeant {
	public enum SetCellReloadReason {
		UpgradeStarted,
		UpgradeFinished,
		Other
	}
}
