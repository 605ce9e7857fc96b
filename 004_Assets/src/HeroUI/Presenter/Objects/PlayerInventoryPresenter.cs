/*
 * Builds the list of held training cards each time Upgrades is read, from the regiment upgrade
 * entries in the user's parsed session inventory. Each held id gets a new UpgradePresenter, which
 * shares the source, model and resource controller given here.
 */
using System.Collections.Generic;
using Hero.Controllers;
using Hero.Models;

namespace HeroUI.Presenter.Objects
{
    // The training cards (regiment upgrades) the player holds, as the user state's inventory lists them.
    public class PlayerInventoryPresenter : IPlayerInventoryPresenter
    {
        private IPresenterSource _source;
        private GameModel _model;
        private ResourceController _resourceController;

        public PlayerInventoryPresenter(IPresenterSource source, GameModel model, ResourceController resourceController)
        {
            _source = source;
            _model = model;
            _resourceController = resourceController;
        }

        public List<IUpgradePresenter> Upgrades
        {
            get
            {
                var upgrades = new List<IUpgradePresenter>();
                foreach (var upgrade in _model.User.ParsedUserSession.user.inventory.regimentUpgrades)
                {
                    // Only entries with a positive amount are listed; for example, an entry with
                    // amount 0 gives no card.
                    if (upgrade.amount > 0)
                    {
                        upgrades.Add(GetUpgrade(upgrade.id));
                    }
                }
                return upgrades;
            }
        }

        public IUpgradePresenter GetUpgrade(string id)
        {
            // Builds a new presenter on every call, for any id, without checking that the id is in
            // the inventory.
            return new UpgradePresenter(_source, _model, id, _resourceController);
        }
    }
}
