/*
 * A preview of a possible reward: the reward and supply type, the possible item and training card
 * rarities, and a Min to Max range.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IRewardPreviewPresenter
    {
        RewardPreviewType RewardType { get; }

        string SupplyType { get; }

        IEnumerable<IRarityPresenter> ItemRarities { get; }

        IEnumerable<IRarityPresenter> TrainingCardRarities { get; }

        int Min { get; }

        int Max { get; }
    }
}
