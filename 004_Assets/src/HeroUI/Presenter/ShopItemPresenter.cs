/*
 * Presents one shop item by reading its fields and asking the presenter source for costs,
 * affordability, unlock state and availability tracking. Nothing is cached: costs and the current
 * availability window are recomputed on every read. RegisterAvailabilityChanges adds the observer
 * to the source twice, once for the item and once for a waiting time.
 * UnregisterAvailabilityChanges removes both by observer.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using NamingConventions;

namespace HeroUI.Presenter
{
    // A shop item (chest, ship, pack) for the screens: its current offer and whether the player can pay it.
    public class ShopItemPresenter : IShopItemPresenter
    {
        private ShopItem _item;
        private PresenterSource _source;

        public ShopItemPresenter(ShopItem item, PresenterSource source)
        {
            _item = item;
            _source = source;
        }

        public string Id
        {
            get { return _item._Id; }
        }

        public string Name
        {
            get { return LocalizationManager.GetLocalizedString(Localization.ShopItemTitle(_item._Id)); }
        }

        public string Description
        {
            get { return LocalizationManager.GetLocalizedString(Localization.ShopItemDescription(_item._Id)); }
        }

        public string IconName
        {
            get { return _item._Id; }
        }

        public string ArtPackage
        {
            get { return _item._ArtPackage; }
        }

        public IEnumerable<ICostPresenter> Cost
        {
            get { return _source.GetCosts(_item._Costs); }
        }

        public IEnumerable<ICostPresenter> MissingResources
        {
            get { return _source.MissingResources(Cost); }
        }

        public bool Substitutable
        {
            get { return _item._Substitutable; }
        }

        public bool Affordable
        {
            get { return _source.CanAfford(Cost, false); }
        }

        public bool AffordableWithHC
        {
            // The second CanAfford flag follows Substitutable, so for an item that is not
            // substitutable this gives the same result as Affordable.
            get { return _source.CanAfford(Cost, Substitutable); }
        }

        public bool Unlocked
        {
            get { return _source.HasUnlockedShopItem(this); }
        }

        public int ValidUntil
        {
            get
            {
                var availability = _item.GetCurrentAvailability();
                // Without a current availability window, both ValidFrom and ValidUntil report 0.
                return availability == null ? 0 : availability._ValidUntil;
            }
        }

        public int ValidFrom
        {
            get
            {
                var availability = _item.GetCurrentAvailability();
                return availability == null ? 0 : availability._ValidFrom;
            }
        }

        public bool IsFree
        {
            get
            {
                // True when no cost is nonzero, which includes an item with no costs at all.
                foreach (var cost in Cost)
                {
                    if (!cost.CostsZero)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public IWaitingTimePresenter RegisterAvailabilityChanges(IAvailabilityChangeObserver observer)
        {
            _source.RegisterAvailabilityObserver(_item, observer);
            // The waiting time is a snapshot of the current window. It is registered under the
            // same observer so both registrations can be dropped together.
            var waiting = new WaitingTimePresenter(ValidFrom, ValidUntil, null, false);
            _source.RegisterWaitingTime(waiting, observer);
            return waiting;
        }

        public void UnregisterAvailabilityChanges(IAvailabilityChangeObserver observer)
        {
            // Both removals go by observer alone, so the item need not be passed again.
            _source.UnregisterAvailabilityObserver(observer);
            _source.UnregisterWaiting(observer);
        }
    }
}
