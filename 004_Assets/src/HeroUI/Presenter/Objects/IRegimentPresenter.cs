/*
 * Presents one regiment: identity and art paths, level and star level progress, stack sizes, state
 * flags, equipped items, abilities, upgrade sets and stats. It implements five observer
 * interfaces, so the presenter itself can be registered for waiting-time, purchase, recovery, item
 * equip and upgrade events. Its own Listen and Register pairs let others subscribe to the same
 * kinds of events. The methods that take a level answer for any level, not only the current one.
 */
using BattleLogic.Units;
using HeroUI.Presenter.Observers;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
    public interface IRegimentPresenter : 
        IWaitingTimeObserver,
        IRegimentPurchaseObserver,
        IRegimentRecoveringObserver,
        IItemEquipObserver,
        IRegimentUpgradeObserver
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        string ClassName { get; }

        MovementType MovementType { get; }

        string Narrative { get; }

        string PortraitIcon { get; }

        string PortraitAtlasPath { get; }

        string RegimentAtlasPath { get; }

        string SpeciesName { get; }

        string BorderIcon { get; }
        string BorderRarity { get; }

        /// <summary>
        /// Two stack sizes are exposed: the current one and the recovered one. IsRecovering and
        /// CurrentRecovery describe the recovery state.
        /// </summary>
        int CurrentStackSize { get; }
        int RecoveredStackSize { get; }

        string ClassIcon { get; }

        string DamageType { get; }

        string RankName { get; }

        bool HasNextRank { get; }

        string SpeciesClassHash { get; }

        int CurrentXP { get; }
        /// <summary>
        /// This is the value for the current level; MaxLevelXPFor gives the same figure for any
        /// other level.
        /// </summary>
        int MaxLevelXP { get; }
        int Level { get; }

        int StarLevel { get; }

        bool HasNextStarLevel { get; }

        int SortId { get; }

        string XPProgressString { get; }

        double RegimentScore { get; }

        bool IsRecovering { get; }

        bool IsItemForging { get; }

        bool OnExpedition { get; }

        IShopItemPresenter ShopItem { get; }

        IRecoveringWaitingTimePresenter CurrentRecovery { get; }

        RegimentState State { get; }

        float LevelProgress { get; }

        List<IRegimentUpgradeSetPresenter> UpgradeSets { get; }

        List<IDecimatePresenter> DecimateTargets { get; }
        /// <summary>
        /// DecimateTargets given as one comma-separated string.
        /// </summary>
        string DecimateTargetsCSV { get; }

        List<IItemPresenter> Items { get; }

        List<IAbilityPresenter> Abilities { get; }

        IStatsPresenter Stats { get; }

        /// <summary>
        /// Both methods return a full stats set. This one compares against equipping the item; the
        /// next compares against the item after fusing, which matches
        /// IItemPresenter.AffectedStatsAfterFusing.
        /// </summary>
        IStatsPresenter CompareStatsWithItem(IItemPresenter item);

        IStatsPresenter CompareStatsAfterFusing(IItemPresenter item);

        List<IStarPromotionPresenter> StarLevelConfigs { get; }

        /// <summary>
        /// Looks up a star configuration by star level. CurrentStarConfig and NextStarConfig are
        /// the shortcuts, and HasNextStarLevel tells whether a next one exists.
        /// </summary>
        IStarPromotionPresenter GetStarConfig(int starLevel);

        IStarPromotionPresenter CurrentStarConfig { get; }
        IStarPromotionPresenter NextStarConfig { get; }

        bool HasRank(int rank);

        int MaxLevelXPFor(int level);

        string BorderSpriteForLevel(int level);

        string BorderRarityForLevel(int level);

        string LocalizedRankNameForLevel(int level);

        void ListenRecovery(IRegimentRecoveringObserver observer);
        void UnlistenRecovery(IRegimentRecoveringObserver observer);

        void ListenUpgrade(IRegimentUpgradeObserver observer);
        void UnlistenUpgrade(IRegimentUpgradeObserver observer);

        void ListenPromotion(IRegimentPromotionObserver observer);
        void UnlistenPromotion(IRegimentPromotionObserver observer);

        void RegisterAsPurchaseObserver(IRegimentPurchaseObserver observer);
        void UnregisterAsPurchaseObserver(IRegimentPurchaseObserver observer);

        void RegisterAsEquipObserver(IItemEquipObserver observer);
        void UnregisterAsEquipObserver(IItemEquipObserver observer);

        bool IsItemImprovementAvailable();

        /// <summary>
        /// The overload above checks every slot, while this one checks a single slot.
        /// </summary>
        bool IsItemImprovementAvailable(Slot slot);

        bool IsClaimableUpgradeSetAvailable();

        bool IsUpgradeImprovementAvailable();
        /// <summary>
        /// Takes an amount, in the same way as
        /// IRegimentUpgradeSetPresenter.HasAvailableUpgradesFromAmount and CanBeAppliedWithAmount.
        /// </summary>
        bool IsUpgradeImprovementAvailableFromAmount(int amount);

        bool IsPromotionAvailableAndAffordable();

        bool IsUnlockableAndAffordable();

        bool IsUnlocked();

        /// <summary>
        /// A typed overload next to object.Equals. Calls made with an IRegimentPresenter argument
        /// bind to this overload at compile time.
        /// </summary>
        bool Equals(IRegimentPresenter other);
    }
}
