/*
 * The player's upgrade inventory, available as a list and by id lookup.
 */
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IPlayerInventoryPresenter
    {
        List<IUpgradePresenter> Upgrades { get; }
        IUpgradePresenter GetUpgrade(string id);
    }
}
