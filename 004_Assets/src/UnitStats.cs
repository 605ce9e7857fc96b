// A regiment's stats as the meta game keeps them (the configuration's names); ToNewStats gives them to the battle.
public class UnitStats
{
    /// <summary>
    /// Copy constructor: adding every field of stats to all zeros gives an equal copy, and the
    /// source stays unchanged.
    /// </summary>
    public UnitStats(UnitStats stats)
    {
        ApplyStatChange(stats);
    }

    /// <summary>
    /// Builds a fresh set the same way, by adding the parsed values to zeros; the chance and
    /// decimate values are cast to float.
    /// </summary>
    public UnitStats(ParsedRegimentTemplateStats stats)
    {
        ApplyStatChange(stats);
    }

    public int _AttackRating { get; set; }
    public int _Armor { get; set; }
    public int _Resistance { get; set; }
    public int _AttackRange { get; set; }
    public int _Hitpoints { get; set; }
    public int _MaxAttackPower { get; set; }
    public int _MinAttackPower { get; set; }
    public int _MovementRange { get; set; }
    public int _CriticalMultiplier { get; set; }
    public float _CriticalChance { get; set; }
    public int _CriticalBonus { get; set; }
    public float _Decimate { get; set; }
    public int _FullStackSize { get; set; }

    // adds the change to these stats
    public void ApplyStatChange(UnitStats change)
    {
        Add(change._AttackRating, change._Armor, change._Resistance, change._AttackRange, change._Hitpoints, change._MaxAttackPower,
            change._MinAttackPower, change._MovementRange, change._CriticalMultiplier, change._CriticalChance, change._CriticalBonus,
            change._Decimate, change._FullStackSize);
    }

    /// <summary>
    /// The same additive rule for a ModifiedUnitStats change; negative fields lower these stats.
    /// </summary>
    public void ApplyStatChange(ModifiedUnitStats change)
    {
        Add(change._AttackRating, change._Armor, change._Resistance, change._AttackRange, change._Hitpoints, change._MaxAttackPower,
            change._MinAttackPower, change._MovementRange, change._CriticalMultiplier, change._CriticalChance, change._CriticalBonus,
            change._Decimate, change._FullStackSize);
    }

    public void ApplyStatChange(ParsedRegimentTemplateStats change)
    {
        // The parsed names differ: range, hp, maxA, minA, move and stackSize feed range,
        // hitpoints, max and min attack power, movement and stack size.
        Add(change.attackRating, change.armor, change.resistance, change.range, change.hp, change.maxA, change.minA, change.move,
            change.criticalMultiplier, (float)change.criticalChance, change.criticalBonus, (float)change.decimate, change.stackSize);
    }

    /// <summary>
    /// Builds a new battle-side object on each call; _CriticalMultiplier is not passed on.
    /// </summary>
    public BattleExtension.Configuration.IUnitStats ToNewStats()
    {
        return new BattleExtension.Configuration.UnitStats
        {
            Attack = _AttackRating,
            Defense = _Armor,
            Resist = _Resistance,
            Range = _AttackRange,
            HP = _Hitpoints,
            DamageMax = _MaxAttackPower,
            DamageMin = _MinAttackPower,
            Movement = _MovementRange,
            CriticalHitChance = _CriticalChance,
            CriticalHitBonusDamage = _CriticalBonus,
            DecimateBonus = _Decimate,
            StackSize = _FullStackSize
        };
    }

    /// <summary>
    /// A field-wise sum with no clamping: _Armor 5 plus a change of -8 gives -3.
    /// </summary>
    private void Add(int attackRating, int armor, int resistance, int attackRange, int hitpoints, int maxAttackPower, int minAttackPower,
        int movementRange, int criticalMultiplier, float criticalChance, int criticalBonus, float decimate, int fullStackSize)
    {
        _AttackRating += attackRating;
        _Armor += armor;
        _Resistance += resistance;
        _AttackRange += attackRange;
        _Hitpoints += hitpoints;
        _MaxAttackPower += maxAttackPower;
        _MinAttackPower += minAttackPower;
        _MovementRange += movementRange;
        _CriticalMultiplier += criticalMultiplier;
        _CriticalChance += criticalChance;
        _CriticalBonus += criticalBonus;
        _Decimate += decimate;
        _FullStackSize += fullStackSize;
    }
}
