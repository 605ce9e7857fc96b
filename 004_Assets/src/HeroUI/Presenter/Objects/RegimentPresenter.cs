/*
 * Presents one StatefulRegiment to the UI. Its RegimentTemplate supplies per-level XP thresholds,
 * border art and rank checks, and the presenter source supplies items, abilities, stats, shop
 * entries and waiting times. Most properties read the regiment on each access, and the GetLazy
 * helpers build fresh results on every call, except upgrade sets, which are cached and rebuilt
 * when their count changes. For upgrades, promotions, purchases and item equips it keeps an
 * observer list per kind. It registers with the source when the first observer of a kind arrives
 * and unregisters when the last one leaves, forwarding callbacks in between. Upgrade start,
 * upgrade finish and promotion callbacks for other regiment ids are ignored. Recovery works
 * differently: listeners get StartRecovery at once if the regiment is recovering, and the list is
 * cleared after FullRecovery.
 */
#region

using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using BattleLogic.Units;
using HeroUI.Presenter.Observers;

#endregion

namespace HeroUI.Presenter.Objects
{
    public class RegimentPresenter : IRegimentPresenter, IWaitingTimeObserver, IRegimentPurchaseObserver, IRegimentRecoveringObserver, IItemEquipObserver, IRegimentUpgradeObserver, IRegimentPromotionObserver
    {
        /// <summary>
        /// The wrapped regiment; its reference identity is what Equals compares.
        /// </summary>
        private readonly StatefulRegiment _regiment;

        /// <summary>
        /// Per-level data source: XP thresholds, border art and which levels exist.
        /// </summary>
        private readonly RegimentTemplate _template;
        private readonly IPresenterSource _presenterSource;


        private readonly List<IRegimentRecoveringObserver> _recoveringObservers;
        private readonly List<IRegimentUpgradeObserver> _upgradeObservers;
        private readonly List<IRegimentPromotionObserver> _promotionObservers;
        private readonly List<IRegimentPurchaseObserver> _purchaseObservers;
        private readonly List<IItemEquipObserver> _itemEquipObservers;
        /// <summary>
        /// True only while FullRecovery is notifying, so UnlistenRecovery calls made by observers
        /// during that loop are ignored and the list being iterated is not modified.
        /// </summary>
        private bool _fullRecovery;

        public RegimentPresenter(StatefulRegiment regiment, RegimentTemplate template, IPresenterSource source)
        {
            _regiment = regiment;
            _presenterSource = source;
            _template = template;

            _recoveringObservers = new List<IRegimentRecoveringObserver>();
            _upgradeObservers = new List<IRegimentUpgradeObserver>();
            _promotionObservers = new List<IRegimentPromotionObserver>();
            _purchaseObservers = new List<IRegimentPurchaseObserver>();
            _itemEquipObservers = new List<IItemEquipObserver>();
        }

        #region IRegiemntPresenter implementation

        public string Id
        {
            get { return _regiment.id; }
        }

        public string PortraitIcon
        {
            get { return _regiment._PortraitFileName(); }
        }

        public string PortraitAtlasPath
        {
            get { return NamingConventions.Paths.PortraitAtlasPath(_regiment.species); }
        }

        public string RegimentAtlasPath
        {
            get { return NamingConventions.Paths.RegimentAtlasPath(_regiment.species, _regiment.unitType, _regiment.artHeadId); }
        }

        public int CurrentStackSize
        {
            get { return _regiment._StackSize; }
        }

        public int RecoveredStackSize
        {
            get { return _regiment._FullStackSize; }
        }

        public int CurrentXP
        {
            get { return _regiment._CurrentXP; }
        }

        public int Level
        {
            get { return _regiment._Level; }
        }

        public int StarLevel
        {
            get { return _regiment._StarLevel; }
        }

        public int SortId
        {
            get { return _regiment._SortId; }
        }

        public bool OnExpedition
        {
            get { return _regiment._OnExpedition; }
        }

        public int MaxLevelXP
        {
            // XP threshold of the next level; at the last template level it falls back to current
            // XP. For example, at level 3 with a level-4 threshold of 500 it returns 500.
            get { return GetLazyMaxLevelXP(_regiment._Level + 1); }
        }

        /// <summary>
        /// Gives the threshold for any level, with the same fallback to current XP for levels the
        /// template lacks.
        /// </summary>
        public int MaxLevelXPFor(int level)
        {
            return GetLazyMaxLevelXP(level);
        }

        public string BorderIcon
        {
            get { return GetLazyBorderIcon(_regiment._Level); }
        }

        public string BorderRarity
        {
            get { return GetLazyBorderRarity(_regiment._Level); }
        }

        public float LevelProgress
        {
            get { return CalculateLevelProgress(); }
        }

        public List<IItemPresenter> Items
        {
            get { return GetLazyItems(); }
        }

        public List<IAbilityPresenter> Abilities
        {
            get { return GetLazyAbilities(); }
        }

        public IStatsPresenter Stats
        {
            get { return GetLazyStats(); }
        }

        public bool HasNextStarLevel
        {
            // Star levels index _Promotions, so with 5 entries star 3 has a next level and star 4
            // does not.
            get { return StarLevel < _regiment._Promotions.Length - 1; }
        }

        public List<IStarPromotionPresenter> StarLevelConfigs
        {
            get
            {
                List<IStarPromotionPresenter> configs = new List<IStarPromotionPresenter>();
                for (int i = 0; i < _regiment._Promotions.Length; i++)
                {
                    // Null entries are skipped, so when any exist, list positions no longer match
                    // star levels; GetStarConfig indexes by star level instead.
                    if (_regiment._Promotions[i] != null)
                    {
                        configs.Add(new StarPromotionPresenter(_presenterSource, _regiment.id, _regiment._Promotions[i]));
                    }
                }

                return configs;
            }
        }

        public IStarPromotionPresenter GetStarConfig(int starLevel)
        {
            // Out-of-range levels give null, which is how NextStarConfig signals that the last
            // star has been reached.
            if (starLevel >= 0 && starLevel < _regiment._Promotions.Length)
            {
                return new StarPromotionPresenter(_presenterSource, _regiment.id, _regiment._Promotions[starLevel]);
            }

            return null;
        }

        public IStarPromotionPresenter CurrentStarConfig
        {
            get { return GetStarConfig(StarLevel); }
        }

        public IStarPromotionPresenter NextStarConfig
        {
            get { return GetStarConfig(StarLevel+1); }
        }

        public double RegimentScore
        {
            get { return _regiment._Score; }
        }

        public List<IDecimatePresenter> DecimateTargets
        {
            get { return GetLazyDecimateTargets(); }
        }

        public string DecimateTargetsCSV
        {
            get
            {
                string csv = string.Empty;
                // Built fresh, then joined as localized plural unit-type names separated by ", ",
                // with no separator before the first.
                var targets = DecimateTargets;

                foreach (var item in targets)
                {
                    if (csv.Length > 0)
                        csv += ", ";
                    csv += LocalizationManager.GetLocalizedString(NamingConventions.Localization.UnitTypePlural(item.UnitType), null);
                }
                return csv;
            }
        }

        public string XPProgressString
        {
            get
            {
                int currentXP = CurrentXP;
                int maximumXP = MaxLevelXP;
                bool hasNextRank = HasNextRank;

                // The formatter also receives HasNextRank, so at max rank it can present the bar
                // differently.
                return StringUtils.FormatRegimentXpForProgressBar(currentXP, maximumXP, hasNextRank);
            }
        }

        public IStatsPresenter CompareStatsWithItem(IItemPresenter item)
        {
            // The source computes the stats as if the item were equipped; ComparedStatsPresenter
            // pairs them with the current stats.
            var statsAfter = _presenterSource.GetStatsForRegimentWithItem(Id, item.Id);

            return new ComparedStatsPresenter(Stats, statsAfter);
        }

        public IStatsPresenter CompareStatsAfterFusing(IItemPresenter item)
        {
            // A fully forged item cannot change the stats, so the plain current stats are returned
            // without a comparison.
            if (item.ForgingValidity.MaxLevelReached)
            {
                return Stats;
            }

            var statsAfter = _presenterSource.GetStatsForRegimentWithForgingItem(Id, item.Id);

            return new ComparedStatsPresenter(Stats, statsAfter);
        }

        private float CalculateLevelProgress()
        {
            float retVal = 0;

            // Progress within the current level: with a threshold of 300 for this level, 500 for
            // the next, and 400 XP, it gives (400-300)/(500-300) = 0.5.
            int min = GetLazyMaxLevelXP(_regiment._Level);
            int current = CurrentXP - min;
            int max = MaxLevelXP - min;

            // A zero span counts as full, which avoids dividing by zero; at max level both current
            // and max are measured from the same fallback, so the bar reads full.
            retVal = max == 0 ? 1f : (float) current/max;

            return retVal;
        }

        private int GetLazyMaxLevelXP(int level)
        {
            if (_template.HasLevel(level))
            {
                return _template.XpForLevel(level);
            }
            else
            {
                // Levels the template does not have fall back to current XP, so progress at max
                // rank reaches 1.
                return _regiment._CurrentXP;
            }
        }

        private List<IDecimatePresenter> GetLazyDecimateTargets()
        {
            // Unit types not matched by the switch keep the Guardian class.
            var selfClass = UnitClass.Guardian;

            switch (_regiment.unitType)
            {
                case UnitType.Ranged:
                    selfClass = UnitClass.Archer;
                    break;
                case UnitType.LightCavalry:
                    selfClass = UnitClass.LightCavalry;
                    break;
                case UnitType.Guardian:
                    selfClass = UnitClass.Guardian;
                    break;
                case UnitType.Mage:
                    selfClass = UnitClass.Mage;
                    break;
                case UnitType.Pike:
                    selfClass = UnitClass.Pike;
                    break;
                case UnitType.Boss:
                    selfClass = UnitClass.Boss;
                    break;
                default:
                    break;
            }

            var retVal = new List<IDecimatePresenter>();
            CounterTable.Counters(UnitClass.Archer, UnitClass.Archer);
            // Each class that selfClass counters is mapped back to a UnitType; Archer maps to
            // Ranged, the other names match, and unmatched classes become Guardian.
            foreach (var counter in CounterTable.CounterList(selfClass))
            {
                var unitType = UnitType.Guardian;
                switch (counter)
                {
                    case UnitClass.Archer:
                        unitType = UnitType.Ranged;
                        break;
                    case UnitClass.LightCavalry:
                        unitType = UnitType.LightCavalry;
                        break;
                    case UnitClass.Guardian:
                        unitType = UnitType.Guardian;
                        break;
                    case UnitClass.Mage:
                        unitType = UnitType.Mage;
                        break;
                    case UnitClass.Pike:
                        unitType = UnitType.Pike;
                        break;
                    case UnitClass.Boss:
                        unitType = UnitType.Boss;
                        break;
                    default:
                        break;
                }
                retVal.Add(new DecimatePresenter(unitType));
            }
            return retVal;
        }

        private string GetLazyBorderIcon(int level)
        {
            return _template.ArtFrameIdForLevel(level);
        }

        private string GetLazyBorderRarity(int level)
        {
            return _template.ArtFrameRarityForLevel(level);
        }

        /// <summary>
        /// Reused across calls so the same upgrade set presenter objects are returned while the
        /// number of sets stays the same.
        /// </summary>
        private List<IRegimentUpgradeSetPresenter> _upgradeSetsCache;
        private List<IRegimentUpgradeSetPresenter> GetLazyUpgradeSets()
        {
            if (_upgradeSetsCache == null)
            {
                _upgradeSetsCache = new List<IRegimentUpgradeSetPresenter>();
            }

            // Rebuilt only when the number of set states differs; with the same count the cached
            // presenters are kept even if the states behind them changed.
            if (_upgradeSetsCache.Count != _regiment._UpgradeSetStates.Values.Count)
            {
                _upgradeSetsCache.Clear();
                for (int i = 0; i < _regiment._UpgradeSetStates.Values.Count; i++)
                {
                    _upgradeSetsCache.Add(new RegimentUpgradeSetPresenter(_regiment._UpgradeSetStates.Values[i], _regiment, _presenterSource));
                }
            }

            return _upgradeSetsCache;
        }

        public List<IRegimentUpgradeSetPresenter> UpgradeSets
        {
            get { return GetLazyUpgradeSets(); }
        }

        public bool IsItemImprovementAvailable(Slot slot)
        {
            IItemPresenter equipped = null;
            // Takes the first item whose slot matches; equipped stays null when the slot is empty.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Slots.Slot == slot)
                {
                    equipped = Items[i];
                    break;
                }
            }
            return IsItemImprovementAvailableForItem(equipped, slot);
        }

        private bool IsItemImprovementAvailableForItem(IItemPresenter equipped, Slot slot)
        {
            var rentryItems = _presenterSource.GetEquippableItemsForRegimentOnSlot(_regiment.id, slot);
            bool toReplace = false;

            // No candidates means no improvement. An empty slot with at least one candidate counts
            // as an improvement. With an item equipped, one candidate better than it is enough.
            if (rentryItems.Count > 0)
            {    
                if (equipped != null)
                {
                    for (int i = 0; i < rentryItems.Count; i++)
                    {
                        var rentryItem = rentryItems[i];
                        if (rentryItem.IsImprovementComparedTo(equipped))
                        {
                            toReplace = true;
                            break;
                        }
                    }
                }
                else
                {
                    toReplace = true;
                }
            }
            return toReplace;
        }

        public bool IsPromotionAvailableAndAffordable()
        {
            IStarPromotionPresenter nextPromo = NextStarConfig;

            // Last star reached
            if (nextPromo == null)
            {
                return false;
            }

            return nextPromo.Affordable;
        }

        public bool IsUnlockableAndAffordable()
        {
            // The base CheckRegimentState returns only Recovering or Active, so this is true only
            // when a subclass reports Locked.
            if (CheckRegimentState() != RegimentState.Locked)
            {
                return false;
            }

            IShopItemPresenter shopItemPresenter = ShopItem;
            // A regiment with no shop entry cannot be unlocked here.
            return shopItemPresenter != null ? shopItemPresenter.AffordableWithHC : false;
        }

        public bool IsUnlocked()
        {
            RegimentState state = CheckRegimentState();
            // Only Active and Recovering count as unlocked.
            return state == RegimentState.Active || state == RegimentState.Recovering;
        }

        public bool IsClaimableUpgradeSetAvailable()
        {
            List<IRegimentUpgradeSetPresenter> upgradeSets = UpgradeSets;

            for (int i = 0; i < upgradeSets.Count; i++)
            {
                if (upgradeSets[i].IsClaimable)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsUpgradeImprovementAvailable()
        {
            List<IRegimentUpgradeSetPresenter> upgradeSets = UpgradeSets;

            for (int i = 0; i < upgradeSets.Count; i++)
            {
                // A set that is claimable also counts, even when it has no available upgrades.
                if (upgradeSets[i].HasAvailableUpgrades || upgradeSets[i].IsClaimable)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsUpgradeImprovementAvailableFromAmount(int amount)
        {
            List<IRegimentUpgradeSetPresenter> upgradeSets = UpgradeSets;

            for (int i = 0; i < upgradeSets.Count; i++)
            {
                // Same rule as above, but upgrade availability is judged against the given amount.
                if (upgradeSets[i].HasAvailableUpgradesFromAmount(amount) || upgradeSets[i].IsClaimable)
                {
                    return true;
                }
            }

            return false;
        }

        public void RegisterAsEquipObserver(IItemEquipObserver observer)
        {
            if (!_itemEquipObservers.Contains(observer))
            {
                _itemEquipObservers.Add(observer);
                // Registers with the source only on the first observer, so the source holds at
                // most one registration per presenter.
                if (_itemEquipObservers.Count == 1)
                {
                    _presenterSource.RegisterItemEquip(this);
                }
            }
        }

        public void UnregisterAsEquipObserver(IItemEquipObserver observer)
        {
            if (_itemEquipObservers.Contains(observer))
            {
                _itemEquipObservers.Remove(observer);
                if (_itemEquipObservers.Count == 0)
                {
                    _presenterSource.UnregisterItemEquip(this);
                }
            }
        }

        public void OnItemEquip()
        {
            // Iterates a copy so an observer may unregister while being notified.
            foreach (var observer in new List<IItemEquipObserver>(_itemEquipObservers))
            {
                observer.OnItemEquip();
            }
        }

        public bool IsRecovering
        {
            get { return _regiment.IsRecovering(); }
        }

        public bool IsItemForging
        {
            get { return _regiment.IsItemWaiting(); }
        }

        public IRecoveringWaitingTimePresenter CurrentRecovery
        {
            get { return _presenterSource.GetRecoveryTimeForRegiment(this); }
        }

        public IShopItemPresenter ShopItem
        {
            get { return GetShopItem(); }
        }

        public RegimentState State
        {
            get { return CheckRegimentState(); }
        }

        public string SpeciesClassHash
        {
            // Enum values are passed as ints to build the hash.
            get { return NamingConventions.Assets.SpeciesClassHashRaw((int)_regiment._Class, (int)_regiment.species); }
        }

        /// <summary>
        /// Gets the the battle icon for the regiment's species
        /// </summary>
        /// <value>The species icon.</value>
        public string SpeciesIcon
        {
            get { return NamingConventions.Assets.SpeciesBattleIndicator(_regiment.species); }
        }

        /// <summary>
        /// Gets the species name.
        /// </summary>
        /// <value>The name of the species.</value>
        public string SpeciesName
        {
            get { return NamingConventions.Localization.SpeciesTitle(_regiment.species); }
        }
        public string ClassName
        {
            get { return NamingConventions.Localization.UnitTypePlural(_regiment._Class); }
        }

        public bool IsItemImprovementAvailable()
        {
            // Checks Weapon, Armor, then Banner, stopping at the first slot that has an
            // improvement.
            if (IsItemImprovementAvailable(Slot.Weapon))
            {
                return true;
            }
            else if (IsItemImprovementAvailable(Slot.Armor))
            {
                return true;
            }
            else if (IsItemImprovementAvailable(Slot.Banner))
            {
                return true;
            }

            return false;
        }

        public string ClassIcon
        {
            get { return NamingConventions.Assets.ClassIcon(_regiment._Class); }
        }


        public string RankName
        {
            get { return NamingConventions.Localization.LocalizedRegimentRankAsNumber(_regiment._Level); }
        }

        public bool HasNextRank
        {
            get { return HasRank(_regiment._Level + 1); }
        }

        public string Name
        {
            get { return _regiment._I18nTitle; }
        }

        public string Description
        {
            get { return _regiment._I18nDesc; }
        }

        public string DamageType
        {
            // Mage is the only class reported as magical damage.
            get { return _regiment._Class == UnitType.Mage ? "Magical" : "Physical"; }
        }

        public MovementType MovementType
        {
            get 
            { 
                // Any movement type string other than "Walking", including null, maps to Flying.
                return (_regiment.movementType == "Walking") ? 
                    MovementType.Walking : MovementType.Flying;
            }
        }

        public string Narrative
        {
            get { return NamingConventions.Localization.RegimentNarrative(_regiment.id); }
        }

        public string LocalizedRankNameForLevel(int level)
        {
            // Levels beyond the template get a localized max-rank text built from the regiment
            // name instead of a number.
            if (_template.HasLevel(level))
            {
                return NamingConventions.Localization.LocalizedRegimentRankAsNumber(level);
            }
            else
            {
                return LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedRegimentMaxRankReached(Name), null);
            }
        }

        public string BorderSpriteForLevel(int level)
        {
            return GetLazyBorderIcon(level);
        }

        public string BorderRarityForLevel(int level)
        {
            return GetLazyBorderRarity(level);
        }

        public bool HasRank(int rank)
        {
            return _template.HasLevel(rank);
        }

        public void ListenUpgrade(IRegimentUpgradeObserver observer)
        {
            if (!_upgradeObservers.Contains(observer))
            {
                _upgradeObservers.Add(observer);
                if (_upgradeObservers.Count == 1)
                {
                    _presenterSource.RegisterUpgrading(this);
                }
            }
        }

        public void UnlistenUpgrade(IRegimentUpgradeObserver observer)
        {
            if (_upgradeObservers.Contains(observer))
            {
                _upgradeObservers.Remove(observer);
                if (_upgradeObservers.Count == 0)
                {
                    _presenterSource.UnregisterUpgrading(this);
                }
            }
        }

        public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            // The source broadcasts to every registered presenter, so callbacks about other
            // regiments are dropped here.
            if (regiment.Id != Id)
            {
                return;
            }

            for (int i = 0; i < _upgradeObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradeObservers[i];
                observer.UpgradeStarted(regiment, upgrade);
            }
        }

        public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            if (regiment.Id != Id)
            {
                return;
            }

            // This presenter is removed from the source's waiting list before observers hear that
            // the upgrade finished.
            _presenterSource.UnregisterWaiting(this);

            for (int i = 0; i < _upgradeObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradeObservers[i];
                observer.UpgradeFinished(regiment, upgrade);
            }
        }

        public void UpgradeApplied(IRegimentPresenter regiment)
        {
            // No id filter here, so observers see UpgradeApplied for any regiment the source
            // reports.
            for (int i = 0; i < _upgradeObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradeObservers[i];
                observer.UpgradeApplied(regiment);
            }
        }

        public void ListenPromotion(IRegimentPromotionObserver observer)
        {
            if (!_promotionObservers.Contains(observer))
            {
                _promotionObservers.Add(observer);
                if (_promotionObservers.Count == 1)
                {
                    _presenterSource.RegisterPromotion(this);
                }
            }
        }

        public void UnlistenPromotion(IRegimentPromotionObserver observer)
        {
            if (_promotionObservers.Contains(observer))
            {
                _promotionObservers.Remove(observer);
                if (_promotionObservers.Count == 0)
                {
                    _presenterSource.UnregisterPromotion(this);
                }
            }
        }

        public void PromotionFinished(IRegimentPresenter regiment)
        {
            if (regiment.Id != Id)
            {
                return;
            }

            // Forwards this presenter, not the argument, and iterates a copy so observers can
            // unlisten during the callback.
            foreach (var value in new List<IRegimentPromotionObserver>(_promotionObservers))
            {
                value.PromotionFinished(this);
            }
        }

        public void RegisterAsPurchaseObserver(IRegimentPurchaseObserver observer)
        {
            if (!_purchaseObservers.Contains(observer))
            {
                _purchaseObservers.Add(observer);
                if (_purchaseObservers.Count == 1)
                {
                    _presenterSource.RegisterRegimentPurchase(this);
                }
            }
        }

        public void UnregisterAsPurchaseObserver(IRegimentPurchaseObserver observer)
        {
            if (_purchaseObservers.Contains(observer))
            {
                _purchaseObservers.Remove(observer);
                if (_purchaseObservers.Count == 0)
                {
                    _presenterSource.UnregisterRegimentPurchase(this);
                }
            }
        }

        /// <summary>
        /// Forwards every purchase id unfiltered, iterating a copy so observers can unregister
        /// while being notified.
        /// </summary>
        public virtual void OnRegimentPurchase(string regimentId)
        {
            foreach (var item in new List<IRegimentPurchaseObserver>(_purchaseObservers))
            {
                item.OnRegimentPurchase(regimentId);
            }
        }

        /// <summary>
        /// Following functions are used to manage recovering process to other presenters/UI layers.
        /// </summary>
        public void ListenRecovery(IRegimentRecoveringObserver observer)
        {
            if (!_recoveringObservers.Contains(observer))
            {
                _recoveringObservers.Add(observer);
            }

            // Each listen while recovering sends StartRecovery to this observer and registers with
            // the source again, even if the observer was already in the list.
            if (_regiment.IsRecovering())
            {
                observer.StartRecovery();
                _presenterSource.RegisterRecovering(this);
            }
        }

        /// <summary>
        /// Listeners already got StartRecovery from ListenRecovery.
        /// </summary>
        public void StartRecovery()
        {
        }

        public void PartialRecovery()
        {
            _recoveringObservers.ForEach(o => o.PartialRecovery());
        }

        public void FullRecovery()
        {
            _fullRecovery = true;
            _recoveringObservers.ForEach(o => o.FullRecovery());
            // After a full recovery all observers are dropped; they must call ListenRecovery again
            // for a later recovery.
            _recoveringObservers.Clear();
            _fullRecovery = false;
        }

        public void RemainingTimeChanged()
        {
            // Time changes are forwarded only while the regiment is still recovering.
            if (IsRecovering)
            {
                _recoveringObservers.ForEach(o => o.RemainingTimeChanged());
            }
        }

        public void UnlistenRecovery(IRegimentRecoveringObserver observer)
        {
            if (!_fullRecovery)
            {
                if (_recoveringObservers.Contains(observer))
                {
                    _recoveringObservers.Remove(observer);
                }
            }
        }

        protected virtual RegimentState CheckRegimentState()
        {
            // Overridable; this base never returns Locked.
            if (_regiment.IsRecovering())
            {
                return RegimentState.Recovering;
            }
           
            return RegimentState.Active;
        }
        #endregion


        private IStatsPresenter GetLazyStats()
        {
            return _presenterSource.GetRegimentStats(_regiment.id);
        }

        private List<IAbilityPresenter> GetLazyAbilities()
        {
            var retVal = new List<IAbilityPresenter>();
            for (int i = 0, len = _regiment.abilities.Length; i < len; i++)
            {
                retVal.Add(_presenterSource.GetRegimentAbility(_regiment.id, _regiment.abilities[i]));
            }

            // Starts counting at the number of known abilities, so with 2 abilities and 4 possible
            // ones it adds possibleAbilities[2] and [3], giving 4 in total.
            for (int i = retVal.Count, len = _regiment.possibleAbilities.Length; i < len; i++)
            {
                retVal.Add(_presenterSource.GetRegimentAbility(_regiment.id, _regiment.possibleAbilities[i]));
            }
            return retVal;
        }

        private List<IItemPresenter> GetLazyItems()
        {
            var retVal = new List<IItemPresenter>();
            for (int i = 0; i < _regiment._Items.Values.Count; i++)
            {
                retVal.Add(_presenterSource.GetItem(_regiment._Items.Values[i]));
            }
            return retVal;
        }

        private IShopItemPresenter GetShopItem()
        {
            string shopId = _regiment._ShopItemId;

            // Only the empty string means no shop entry; any other id, null included, is passed on
            // to the source.
            if (shopId == string.Empty)
            {
                return null;
            }

            return _presenterSource.GetShopItem(shopId);
        }

        #region IEquatable implementation

        public bool Equals(IRegimentPresenter other)
        {
            // Equal only to another RegimentPresenter whose wrapped regiment compares equal with
            // ==, so presenters of other types never match.
            return other is RegimentPresenter && ((RegimentPresenter)other)._regiment == _regiment;
        }

        #endregion
    }
}
