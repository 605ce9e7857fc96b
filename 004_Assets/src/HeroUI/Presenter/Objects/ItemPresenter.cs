/*
 * Wraps a StatefulItem for the UI and delegates most lookups (costs, validity, stats, regiments,
 * rarity rules) to an IPresenterSource. Nearly every property is rebuilt from the item and the
 * source on each read, so values stay current but repeated reads repeat the work. Three observer
 * lists (forging validity, fusing progress, fusing start) each register with the source or helper
 * when their first observer arrives and unregister when the last one leaves. The source's fusing
 * callbacks come back through the IWaitingTimeObserver and IItemStartFusingObserver methods, which
 * fan out to copies of the lists.
 */
using System.Collections.Generic;
using System.Linq;
using BattleExtension.Configuration;
using HeroUI.Presenter.Observers;
using Alsanor.Foundation.Json;

namespace HeroUI.Presenter.Objects
{
    public class ItemPresenter : IItemPresenter, IWaitingTimeObserver, IItemStartFusingObserver, IItemFusingObserver
    {
        private ItemUpgradeValidityChangedPresenter _upgradeValidityChangedPresenter;
        private IPresenterSource _presenterSource;
        private int _sellAmount;
        private string _sellResource;

        /// <summary>
        /// The sell amount goes into the private _sellAmount field, not the public SellAmount
        /// property. The validity helper is created here but only starts listening when the first
        /// validity observer arrives.
        /// </summary>
        public ItemPresenter(StatefulItem item, string sellResource, int sellAmount, IPresenterSource presenterSource)
        {
            Stateful = item;
            _presenterSource = presenterSource;
            _sellAmount = sellAmount;
            _sellResource = sellResource;
            
            _fusingObservers = new List<IItemFusingObserver>();
            _fusingStartedObservers = new List<IItemStartFusingObserver>();
            _forgingValidityObservers = new List<IItemForgingValidityObserver>();
            _upgradeValidityChangedPresenter = new ItemUpgradeValidityChangedPresenter(presenterSource, HandleOnForgingValidityChanged);
        }

        public StatefulItem Stateful { get; private set; }

        /// <summary>
        /// Independent of _sellAmount: nothing shown sets it, so it stays 0 unless a caller assigns
        /// it, and SellRewards never reads it.
        /// </summary>
        public int SellAmount { get; set; }

        public int Amount() { return Stateful.Amount(); }
        public bool ContainsId(string id) { return Stateful.ContainsId(id); }

        public string Id { get { return Stateful._Id; } }
        public List<string> Ids { get { return Stateful.GetIds(); } }
        public string BaseId { get { return Stateful._BaseItem._Id; } }
        public string Rarity { get { return Stateful._BaseItem._Rarity; } }
        /// <summary>
        /// Converted to an index by the source on every read.
        /// </summary>
        public int RarityLevel { get { return _presenterSource.GetRarityIndex(Rarity); } }

        public string Icon
        {
            get { return NamingConventions.Assets.ItemIcon(Stateful._BaseItem); }
        }

        public string ItemGroup { get { return Stateful._BaseItem._ItemGroup; } }

        public string LocalizedName
        {
            get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.ItemTitle(BaseId)); }
        }

        public string LocalizedDescription
        {
            get
            {
                return LocalizationManager.GetLocalizedString(NamingConventions.Localization.ItemDescription(BaseId));
            }
        }

        public int Level { get { return Stateful._Level; } }

        /// <summary>
        /// Looked up from the source on each read, so it reflects whichever fusing timer the source
        /// currently holds for this item.
        /// </summary>
        public IWaitingTimePresenter CurrentForging { get { return _presenterSource.GetFusingTimeForItem(this); } }

        public List<IStatPresenter> AffectedStats
        {
            get { return GetLazyAffectedStats(); }
        }

        public List<IStatPresenter> AffectedStatsAfterFusing
        {
            get { return GetLazyAffectedStatsAfterFusing(); }
        }

        /// <summary>
        /// Queries the source's fusion information again on every read.
        /// </summary>
        public int ForgingDuration { get { return GetForgingInformation()._TimeNeeded; } }

        public IValidityPresenter ForgingValidity
        {
            get { return GetForgingValidity(); }
        }

        public List<ICostPresenter> ForgingCosts { get { return GetLazyFusingCosts(); } }

        public List<ICostPresenter> SellRewards { get { return GetLazySellRewards(); } }

        /// <summary>
        /// Reading this rebuilds ForgingCosts first and then asks the source which of those costs
        /// can't be covered.
        /// </summary>
        public IEnumerable<ICostPresenter> MissingResources { get { return _presenterSource.MissingResources(ForgingCosts); } }

        public ISlotPresenter Slots
        {
            get
            {
                // Any ItemSlot value other than Weapon, Armor or Banner leaves the slot as
                // Undefined.
                Slot slot = Slot.Undefined;
                switch (Stateful._BaseItem._Slot)
                {
                    case ItemSlot.Weapon:
                        slot = Slot.Weapon;
                        break;
                    case ItemSlot.Armor:
                        slot = Slot.Armor;
                        break;
                    case ItemSlot.Banner:
                        slot = Slot.Banner;
                        break;
                }

                return new SlotPresenter(slot);
            }
        }

        public bool IsImprovement { get { return _presenterSource.IsItemAnImprovement(this); } }
        public bool IsImprovementComparedTo(IItemPresenter comparedItem) { return _presenterSource.IsItemAnImprovementComparedTo(this, comparedItem); }

        /// <summary>
        /// Builds a single-entry dictionary keyed by the required resource type, with _GoldNeeded
        /// as the amount. For example, type R with 500 needed gives {R: 500}. With no resource
        /// type, the source receives an empty dictionary.
        /// </summary>
        private List<ICostPresenter> GetLazyFusingCosts()
        {
            var costs = new Dictionary<string, int>();
            var fusingInformation = GetForgingInformation();
            if (fusingInformation._ResourceTypeNeeded != null)
            {
                costs.Add(fusingInformation._ResourceTypeNeeded, fusingInformation._GoldNeeded);
            }

            return _presenterSource.GetCosts(costs);
        }

        private ItemFusionInformation GetForgingInformation()
        {
            return _presenterSource.GetFusionInformationForItem(Stateful);
        }

        /// <summary>
        /// Always a single entry of _sellResource to _sellAmount. A null _sellResource would make
        /// Dictionary.Add throw ArgumentNullException.
        /// </summary>
        private List<ICostPresenter> GetLazySellRewards()
        {
            var rewards = new Dictionary<string, int>();
            rewards.Add(_sellResource, _sellAmount);

            return _presenterSource.GetCosts(rewards);
        }

        /// <summary>
        /// A fresh snapshot of the source's requirement check on every read; earlier snapshots
        /// don't update.
        /// </summary>
        private IValidityPresenter GetForgingValidity()
        {
            return new ItemUpgradeValidityPresenter(_presenterSource.GetForgeValidity(Stateful));
        }

        private List<IStatPresenter> GetLazyAffectedStats()
        {
            return GetLazyAffectedStatsForLevel(Stateful._Level);
        }

        /// <summary>
        /// Previews the next level unless the source reports the maximum has been reached. For
        /// example, level 3 shows level-4 stats, while at the maximum the current stats are shown
        /// again.
        /// </summary>
        private List<IStatPresenter> GetLazyAffectedStatsAfterFusing()
        {
            if (_presenterSource.HasItemReachedMaxLevel(Stateful))
            {
                return GetLazyAffectedStatsForLevel(Stateful._Level);
            }
            else
            {
                return GetLazyAffectedStatsForLevel(Stateful._Level + 1);
            }
        }

        /// <summary>
        /// Applies the item's bonuses at the given level onto a new UnitStats, so the result holds
        /// what the item contributes over that starting point. The list order is fixed: attack,
        /// critical chance, critical bonus damage, defense, resist, lightning jump chance.
        /// </summary>
        private List<IStatPresenter> GetLazyAffectedStatsForLevel(int level)
        {
            IUnitStats unitStats = new BattleExtension.Configuration.UnitStats();
            HashedUnitStats modifiedStats = new HashedUnitStats(Stateful.ApplyItemStats(unitStats, level));

            List<IStatPresenter> affectedStats = new List<IStatPresenter>();
            AddAffectedStat(ref affectedStats, modifiedStats, NewAffectedStats.Attack);
            AddAffectedStat(ref affectedStats, modifiedStats, NewAffectedStats.CriticalHitChance);
            AddAffectedStat(ref affectedStats, modifiedStats, NewAffectedStats.CriticalHitBonusDamage);
            AddAffectedStat(ref affectedStats, modifiedStats, NewAffectedStats.Defense);
            AddAffectedStat(ref affectedStats, modifiedStats, NewAffectedStats.Resist);
            AddAffectedStat(ref affectedStats, modifiedStats, NewAffectedStats.LightningJumpChance);

            var lightningMin = modifiedStats.getStat(NewAffectedStats.LightningBonusMin);
            var lightningMax = modifiedStats.getStat(NewAffectedStats.LightningBonusMax);
            // Min and max merge into one string entry only when both are positive. For example, 3
            // and 7 give "3-7" with the numeric value 7; if either is 0, no lightning range entry
            // is added.
            if (lightningMin > 0 && lightningMax > 0)
            {
                var minMax = string.Format("{0}-{1}", lightningMin, lightningMax);
                var icon = NamingConventions.Assets.StatsIcon(StatType.LightningBonusMinMax);
                affectedStats.Add(new StringStatPresenter(StatType.LightningBonusMinMax, minMax, icon, (float)lightningMax));
            }

            return affectedStats;
        }

        /// <summary>
        /// Skips stats that equal exactly zero. Negative values are kept and passed to the source
        /// as floats.
        /// </summary>
        private void AddAffectedStat(ref List<IStatPresenter> list, HashedUnitStats modifiedStats, NewAffectedStats affectedStat)
        {
            var stat = modifiedStats.getStat(affectedStat);
            if (stat != 0)
            {
                list.Add(_presenterSource.GetStat(affectedStat, (float)stat));
            }
        }

        public List<IRegimentPresenter> RegimentsAbleToEquip()
        {
            return _presenterSource.GetRegimentsAbleToEquip(Stateful);
        }

        public bool CanBeEquippedByRegimentOfStarLevel(int regimentStarLevel)
        {
            // Decided only by rarity against the star level; the item's level plays no part.
            return _presenterSource.CanEquipRarity(Rarity, regimentStarLevel);
        }

        public int GetRequiredStarLevel()
        {
            return _presenterSource.GetRequiredStarLevelForRarity(Rarity);
        }

        public IRegimentPresenter GetEquippedBy()
        {
            return _presenterSource.GetRegimentEquippingItem(this);
        }

        public bool IsUpgrading
        {
            get { return Stateful.IsWaiting(); }
        }

        public bool IsForgingAffordable
        {
            get { return _presenterSource.CanAfford(ForgingCosts, false); }
        }

        public bool IsForgingAffordableWithHC
        {
            get { return _presenterSource.CanAfford(ForgingCosts, true); }
        }

        /// <summary>
        /// Rebuilds AffectedStats and is true if any LightningJumpChance entry is above zero.
        /// </summary>
        public bool HasLightning
        {
            get
            {
                bool hasLightning = false;
                foreach(IStatPresenter stat in AffectedStats)
                {
                    if(stat.Type == StatType.LightningJumpChance && stat.Value > 0)
                    {
                        hasLightning = true;
                    }
                }
                return hasLightning;
            }
        }

        #region ForgingValidity

        private List<IItemForgingValidityObserver> _forgingValidityObservers;

        /// <summary>
        /// The count is checked before adding, so the helper starts listening exactly when the list
        /// goes from empty to one. An observer already present is not added twice.
        /// </summary>
        public void ListenForgingValidity(IItemForgingValidityObserver observer)
        {
            if (_forgingValidityObservers.Count == 0)
            {
                _upgradeValidityChangedPresenter.Listen();
            }

            if (!_forgingValidityObservers.Contains(observer))
            {
                _forgingValidityObservers.Add(observer);
            }
        }

        /// <summary>
        /// Unlisten is called whenever the list ends up empty, including when the observer wasn't
        /// registered and the list was already empty.
        /// </summary>
        public void UnlistenForgingValidity(IItemForgingValidityObserver observer)
        {
            if (_forgingValidityObservers.Contains(observer))
            {
                _forgingValidityObservers.Remove(observer);
            }

            if (_forgingValidityObservers.Count == 0)
            {
                _upgradeValidityChangedPresenter.Unlisten();
            }
        }

        /// <summary>
        /// Iterates over a copy so an observer can unlisten during its callback without changing
        /// the collection being enumerated, which would throw InvalidOperationException.
        /// </summary>
        private void HandleOnForgingValidityChanged()
        {
            foreach (var observer in new List<IItemForgingValidityObserver>(_forgingValidityObservers))
            {
                observer.OnItemForgingValidityChanged(this);
            }
        }

        #endregion

        #region Fusing

        private List<IItemFusingObserver> _fusingObservers;

        /// <summary>
        /// Registers this presenter with the source only for the first observer; later observers
        /// just join the list.
        /// </summary>
        public void ListenFusing(IItemFusingObserver observer)
        {
            if (_fusingObservers.Count == 0)
            {
                _presenterSource.RegisterFusing(this);
            }

            if (!_fusingObservers.Contains(observer))
            {
                _fusingObservers.Add(observer);
            }
        }

        public void UnlistenFusing(IItemFusingObserver observer)
        {
            if (_fusingObservers.Contains(observer))
            {
                _fusingObservers.Remove(observer);
            }

            if (_fusingObservers.Count == 0)
            {
                _presenterSource.UnregisterFusing(this);
            }
        }

        #endregion

        #region FusingStarted

        private List<IItemStartFusingObserver> _fusingStartedObservers;

        /// <summary>
        /// Registration passes this item's Id along with the presenter. A newly added observer is
        /// notified at once if the item is already waiting, so subscribing after fusing began still
        /// reports the start.
        /// </summary>
        public void ListenFusingStarted(IItemStartFusingObserver observer)
        {
            if (_fusingStartedObservers.Count == 0)
            {
                _presenterSource.RegisterFusionStartOfItem(this, Id);
            }

            if (!_fusingStartedObservers.Contains(observer))
            {
                _fusingStartedObservers.Add(observer);

                if (IsUpgrading)
                {
                    observer.OnItemFusingStarted();
                }
            }
        }

        /// <summary>
        /// Unregisters from the source once no start observers remain, and again on any later call
        /// with an empty list.
        /// </summary>
        public void UnlistenFusingStarted(IItemStartFusingObserver observer)
        {
            if (_fusingStartedObservers.Contains(observer))
            {
                _fusingStartedObservers.Remove(observer);
            }

            if (_fusingStartedObservers.Count == 0)
            {
                _presenterSource.UnRegisterFusionStart(this);
            }
        }

        /// <summary>
        /// Called for this item's fusing start; notifies a copy of the list so observers may
        /// unlisten while handling it.
        /// </summary>
        public void OnItemFusingStarted()
        {
            foreach (var observer in new List<IItemStartFusingObserver>(_fusingStartedObservers))
            {
                observer.OnItemFusingStarted();
            }
        }

        #endregion

        #region IWaitingTimeObserver implementation

        /// <summary>
        /// Forwards each tick to every fusing observer, iterating the list itself rather than a
        /// copy.
        /// </summary>
        public void RemainingTimeChanged()
        {
            _fusingObservers.ForEach(o => o.RemainingTimeChanged());
        }

        /// <summary>
        /// The sell amount is refreshed before observers run, so handlers that read SellRewards
        /// already see the value for the new state.
        /// </summary>
        public void FusingFinished()
        {
            _sellAmount = _presenterSource.GetItemSellAmount(Stateful);

            foreach (var observer in new List<IItemFusingObserver>(_fusingObservers))
            {
                observer.FusingFinished();
            }

            // Drops every observer without calling UnregisterFusing. Observers must call
            // ListenFusing again for the next fusing, which re-registers because the list is
            // empty.
            _fusingObservers.Clear();
        }

        #endregion
    }
}
