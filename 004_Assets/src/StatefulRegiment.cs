/*
 * Holds a player-owned regiment's changing state on top of its configuration. The constructor
 * fills the state and merges each configured upgrade set with the user's saved state for it. Later
 * methods update the state in place: star level, stack size, equipped items by slot, and recovery.
 * Recovery state lives in a RegimentWaiting object. The current stack is derived from the time
 * that remains until recovery ends, and UpdateStackSizeToRecoveryTime must be called for that
 * value to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// A regiment as a player owns it: its configuration (Regiment) and its state: xp, level, star level, stats, stack size,
// equipped items, upgrade sets and its recovery from losses.
public class StatefulRegiment : Regiment
{
    public StatefulRegiment(string id, string templateId, int xp, int level, int starLevel, string[] abilities,
                            string defaultAbility, string fallbackAbility, UnitStats stats, UnitSpecies species,
                            string unitRangeType, UnitType unitType, int artHeadId, int artArmorId, string[] recommendedItems,
                            int stackSize, string attackType, int recoveryStartedAt, int recoveryPerUnit,
                            float singleSoldierScore, List<StatefulRegimentUpgradeSet> upgradeSets,
                            Dictionary<string, ParsedRegimentUpgradeSet> upgradeSetStates, string shopItemId, int sortId,
                            string movementType, ParsedStarLevel[] promotions, string i18nTitle, string i18nDesc, double score,
                            double afterItemUpgradeScore) {
        this.id = id;
        this.templateId = templateId;
        _CurrentXP = xp;
        _Level = level;
        _StarLevel = starLevel;
        this.abilities = abilities;
        this.defaultAbility = defaultAbility;
        this.fallbackAbility = fallbackAbility;
        _Stats = stats;
        this.species = species;
        // If the text doesn't parse, TryParse leaves the field at its enum's default value.
        Enum.TryParse(unitRangeType, true, out this.unitRangeType);
        this.unitType = unitType;
        this.artHeadId = artHeadId;
        this.artArmorId = artArmorId;
        // -1: the full stack
        _StackSize = stackSize < 0 ? stats._FullStackSize : stackSize;
        this.attackType = attackType;
        _RecoveryStartedAt = recoveryStartedAt;
        _RecoveryTimePerStack = recoveryPerUnit;
        this.singleSoldierScore = singleSoldierScore;
        _UpgradeSetStates = new SortedList<string, StatefulRegimentUpgradeSet>();
        foreach (StatefulRegimentUpgradeSet set in upgradeSets) {
            ParsedRegimentUpgradeSet state;
            // A set with no saved state for its id keeps the state it was built with.
            if (upgradeSetStates != null && upgradeSetStates.TryGetValue(set.Id, out state)) {
                set.LoadFromUserState(set.Id, state);
            }
            // SortedList.Add throws if two sets share an id.
            _UpgradeSetStates.Add(set.Id, set);
        }
        this.shopItemId = shopItemId;
        this.sortId = sortId;
        this.movementType = movementType;
        this.promotions = promotions;
        this.i18nTitle = i18nTitle;
        this.i18nDesc = i18nDesc;
        _Score = score;
        _Items = new SortedList<ItemSlot, StatefulItem>();
        _Recovering = new RegimentWaiting();
    }

    public int _CurrentXP { get; set; }

    public int _Level { get; private set; }

    public int _StarLevel { get; private set; }

    public UnitStats _Stats { get; private set; }

    /// <summary>
    /// Can be below _FullStackSize while units recover or have been lost.
    /// </summary>
    public int _StackSize { get; private set; }

    /// <summary>
    /// Read through _Stats, so raising the stats' full stack in AddUnitsToStackSize raises this
    /// too.
    /// </summary>
    public int _FullStackSize {
        get { return _Stats._FullStackSize; }
    }

    public double _Score { get; private set; }

    public UnitType _Class {
        get { return unitType; }
    }

    public int _SortId {
        get { return sortId; }
    }

    public string _ShopItemId {
        get { return shopItemId; }
    }

    public ParsedStarLevel[] _Promotions {
        get { return promotions; }
    }

    public bool _OnExpedition { get; set; }

    public SortedList<string, StatefulRegimentUpgradeSet> _UpgradeSetStates { get; private set; }

    public SortedList<ItemSlot, StatefulItem> _Items { get; private set; }

    public RegimentWaiting _Recovering { get; private set; }

    public int _RecoveryStartedAt { get; private set; }

    // seconds that one unit of the stack takes to recover
    public int _RecoveryTimePerStack { get; private set; }

    public int _FullyRecoveredAt { get; set; }

    public void IncreaseStarLevel() {
        _StarLevel++;
    }

    /// <summary>
    /// Raises both the current and the full stack by the same amount, changing the shared _Stats
    /// object in place.
    /// </summary>
    public void AddUnitsToStackSize(int amount) {
        _StackSize += amount;
        _Stats._FullStackSize += amount;
    }

    public void Equip(StatefulItem item) {
        // Replaces whatever item was already in the same slot.
        _Items[item._Slot] = item;
    }

    public void Unequip(ItemSlot slot) {
        _Items.Remove(slot);
    }

    public bool IsSlotFilled(ItemSlot slot) {
        return _Items.ContainsKey(slot);
    }

    public bool IsItemEquipped(StatefulItem item) {
        StatefulItem equipped = GetItemInSlot(item._Slot);
        // Items are matched by id, so another instance with the same id counts as equipped.
        return equipped != null && equipped._Id == item._Id;
    }

    public StatefulItem GetItemInSlot(ItemSlot slot) {
        StatefulItem item;
        return _Items.TryGetValue(slot, out item) ? item : null;
    }

    public bool IsItemWaiting() {
        return _Items.Values.Any(item => item.IsWaiting());
    }

    /// <summary>
    /// Changes no stack size; UpdateStackSizeToRecoveryTime applies the recovery to the stack.
    /// </summary>
    public void StartRecovering(int availableAt) {
        _Recovering._AvailableAt = availableAt;
        _Recovering._IsWaiting = true;
    }

    public void FinishRecovery() {
        _Recovering._AvailableAt = 0;
        _Recovering._IsWaiting = false;
    }

    public bool IsRecovering() {
        return _Recovering._IsWaiting;
    }

    // seconds until the whole stack has recovered
    public float GetRemainingRecoveryTime() {
        // Fractional seconds, never negative: with recovery due at 1000 and the time now 990.5,
        // the result is 9.5.
        return IsRecovering() ? (float)Math.Max(0, _Recovering._AvailableAt - HeroTime.UtcNowUnixFractionalSeconds) : 0;
    }

    // the units still recovering are missing from the stack: one comes back every _RecoveryTimePerStack seconds
    public void UpdateStackSizeToRecoveryTime() {
        // With 95 seconds left at 30 per unit, Ceiling(3.17) gives 4 units missing, so a full
        // stack of 20 becomes 16. A per-unit time of 0 or less is treated as 1, and once recovery
        // has ended nothing is missing.
        int missing = (int)Math.Ceiling(GetRemainingRecoveryTime() / Math.Max(1, _RecoveryTimePerStack));
        _StackSize = Math.Max(0, _FullStackSize - missing);
    }
}
