/*
 * Gives the UI everything about one upgrade: how it is described and graded, which stats or
 * ability it affects, what using or selling it costs or returns, whether it is affordable with or
 * without HC, and whether it is new.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects {

	public interface IUpgradePresenter {
		string Id { get; }
		int Amount { get; }
		/// <summary>
		/// This is the only member here with a setter.
		/// </summary>
		int SellAmount { get; set; }

		string IconName { get; }
		string Quality { get; }
		int QualityLevel { get; }
		string Name { get; }
		string Description { get; }

		int Duration { get; }

		List<IStatPresenter> AffectedStats { get; }
		IAbilityPresenter UnlockedAbility { get; }

		UpgradeSubcategory UpgradeSubcategory { get; }

		string BonusDescription { get; }

		IEnumerable<ICostPresenter> UseCosts { get; }
		IEnumerable<ICostPresenter> SellRewards { get; }

		bool Affordable { get; }
		bool AffordableWithHC { get; }
		IEnumerable<ICostPresenter> MissingResources { get; }

		bool IsNew { get; }
	}

}
