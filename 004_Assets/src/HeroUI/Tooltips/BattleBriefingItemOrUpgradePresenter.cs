/*
 * Holds the item and training card rarity sequences that the base manager passes to
 * ItemOrUpgradePreviewTooltipDisplay. The references are stored as given, so a lazily built
 * sequence is evaluated whenever the display enumerates it.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace HeroUI.Tooltips
{
	public class BattleBriefingItemOrUpgradePreviewPresenter : IBattleBriefingItemOrUpgradePreviewPresenter
	{
		public IEnumerable<IRarityPresenter> ItemRarities { get; private set; }
		public IEnumerable<IRarityPresenter> TrainingCardRarities { get; private set; }

		public BattleBriefingItemOrUpgradePreviewPresenter(IEnumerable<IRarityPresenter> itemRarities, IEnumerable<IRarityPresenter> trainingCardRarities)
		{
			ItemRarities = itemRarities;
			TrainingCardRarities = trainingCardRarities;
		}
	}
}
