/*
 * The configuration for one star level. It lists the upgrades granted, the usable rarities (all of
 * them, and those newly added), the promotion cost, affordability with and without HC, and the
 * missing resources.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IStarPromotionPresenter
    {
        
        int StarLevel { get; }

        IEnumerable<IUpgradePresenter> Upgrades { get; }

        IEnumerable<IRarityPresenter> AllUsableRarities { get; }

        IEnumerable<IRarityPresenter> NewUsableRarities { get; }

        ICostPresenter PromotionCost { get; }

        bool Affordable { get; }
        bool AffordableWithHC { get; }

        IEnumerable<ICostPresenter> MissingResources { get; }
    }
}
