/*
 * Lists the rarities of items and of training cards that a battle briefing reward preview can
 * show.
 */
using System.Collections.Generic;

namespace HeroUI.Tooltips {

	public interface IBattleBriefingItemOrUpgradePreviewPresenter {
	
		IEnumerable<HeroUI.Presenter.Objects.IRarityPresenter> ItemRarities { get; }
		IEnumerable<HeroUI.Presenter.Objects.IRarityPresenter> TrainingCardRarities { get; }

    }
}
