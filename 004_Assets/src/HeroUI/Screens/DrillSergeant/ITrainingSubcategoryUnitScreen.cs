/*
 * Shows a regiment, optionally together with an upgrade, which defaults to null. It exposes its
 * stat widgets keyed by StatType, and can flash chosen stats or hide the stat increase widget.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Barracks;

namespace HeroUI.Screens.DrillSergeant
{

	public interface ITrainingSubcategoryUnitScreen
	{

		IDictionary<StatType, ARegimentStatWidget> StatWidgets { get; }

		void ShowFor(IRegimentPresenter regiment, IUpgradePresenter upgrade = null);
		void Hide();
		void Show();
		void FlashStats(IEnumerable<StatType> stats);
		void HideStatIncreaseWidget();
	}
}
