/*
 * Defines the per-ability configuration classes: parameter holders that each carry an AbilityTypes
 * tag, a Count and the numbers one ability needs. Every class except CounterShockDefinition has a
 * parameterless constructor that chains to its full constructor with zero parameters and Count 1.
 * The full constructor stamps the matching AbilityTypes value, and a copy constructor reads the
 * same values back through the class's interface. AbilitiesDefinition uses these copy constructors
 * to clone each non-null slot. CounterShockDefinition derives from EvasionDefinition and copies by
 * chaining to its own full constructor; the other copy constructors take Type from the source
 * instead of restamping it.
 */
using System;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration{

    /// <summary>
    /// Reuses EvasionDefinition's DamageBonus and Count and adds a per-turn counter limit on top.
    /// </summary>
    public class CounterShockDefinition : EvasionDefinition, ICounterShockDefinition
    {
        /// <summary>
        /// Sets neither Type nor CountersPerTurn itself: CountersPerTurn stays 0, and Type holds
        /// whatever EvasionDefinition's parameterless constructor leaves there.
        /// </summary>
        public CounterShockDefinition(){

        }

        /// <summary>
        /// The base constructor runs before this body, so whatever it assigns to Type is
        /// overwritten with CounterShock here; moving that assignment into the base call would lose
        /// the tag.
        /// </summary>
        public CounterShockDefinition(double damageBonus, int countersPerTurn,int count) : base(damageBonus,count)
        {
            Type = AbilityTypes.CounterShock;
            CountersPerTurn = countersPerTurn;
        }

        /// <summary>
        /// Chains to the full constructor, so the copy's Type is always CounterShock even if the
        /// source's Type was changed. DamageBonus and Count pass through to the base.
        /// </summary>
        public CounterShockDefinition(ICounterShockDefinition def) : this(def.DamageBonus, def.CountersPerTurn,def.Count)
        {

        }

        public int CountersPerTurn { get; set; }
    }

    public class LightningAttackDefinition : ILightningAttackDefinition
    {
        /// <summary>
        /// A default LightningAttack has no ignition chance, no damage falloff and one instance.
        /// </summary>
        public LightningAttackDefinition()
            : this(0, false, 1)
        {
        }

        public LightningAttackDefinition( double ignitionChance, bool damageFalloff,int count)
        {
            IgnitionChance = ignitionChance;
            DamageFalloff = damageFalloff;
            // Count is 1 for a default-built definition in every class below; it is only 0 if
            // passed or set explicitly.
            Count = count;
            Type = AbilityTypes.LightningAttack;
        }

        /// <summary>
        /// Copies Type from the source instead of restamping it, so a source whose Type was changed
        /// after construction passes that value on. The copy constructors of the classes below
        /// behave the same way.
        /// </summary>
        public LightningAttackDefinition(ILightningAttackDefinition copy)
        {
            IgnitionChance = copy.IgnitionChance;
            DamageFalloff = copy.DamageFalloff;
            Type = copy.Type;
            Count = copy.Count;
        }

        public double IgnitionChance { get; set; }

        public bool DamageFalloff { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class MonsterSlayerDefinition : IMonsterSlayerDefinition
    {
        /// <summary>
        /// Chains as multiplier 0, stackThreshold 0, count 1.
        /// </summary>
        public MonsterSlayerDefinition()
            : this(0, 0, 1)
        {
        }

        public MonsterSlayerDefinition(double multiplier, double stackThreshold,int count)
        {
            Multiplier = multiplier;
            StackThreshold = stackThreshold;
            Count = count;
            Type = AbilityTypes.MonsterSlayer;
        }

        /// <summary>
        /// Copies all four values, including the source's Type, so the copy matches the source
        /// exactly.
        /// </summary>
        public MonsterSlayerDefinition(IMonsterSlayerDefinition copy)
        {
            Multiplier = copy.Multiplier;
            StackThreshold = copy.StackThreshold;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double Multiplier { get; set; }

        public double StackThreshold { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class MasterOfPlainsDefinition : IMasterOfPlainsDefinition
    {
        /// <summary>
        /// Chains as bonusMultiplier 0, count 1.
        /// </summary>
        public MasterOfPlainsDefinition()
            : this(0, 1)
        {
        }

        /// <summary>
        /// The parameter bonusMultiplier is stored in the property MultiplierBonus; the two names
        /// differ only in word order.
        /// </summary>
        public MasterOfPlainsDefinition(double bonusMultiplier,int count)
        {
            MultiplierBonus = bonusMultiplier;
            Count = count;
            Type = AbilityTypes.MasterOfPlains;
        }

        public MasterOfPlainsDefinition(IMasterOfPlainsDefinition copy)
        {
            MultiplierBonus =  copy.MultiplierBonus;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double MultiplierBonus { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class LockDefinition : ILockDefinition
    {
        /// <summary>
        /// Chains so that both multipliers and BuffExpireTurns are 0 and only Count is 1.
        /// </summary>
        public LockDefinition()
            : this(0, 0, 0, 1)
        {
        }

        /// <summary>
        /// Arguments run damage multiplier, attack multiplier, buff duration in turns, then count.
        /// LockDefinition(1.5, 0.8, 2, 1) therefore gives DamageMultiplier 1.5, AttackMultiplier
        /// 0.8, BuffExpireTurns 2 and Count 1.
        /// </summary>
        public LockDefinition( double damageMultiplier, double attackMultiplier, int buffExpireTurns, int count)
        {
            DamageMultiplier = damageMultiplier;
            AttackMultiplier = attackMultiplier;
            BuffExpireTurns = buffExpireTurns;
            Count = count;
            Type = AbilityTypes.Lock;
        }

        public LockDefinition(ILockDefinition copy)
        {
            DamageMultiplier = copy.DamageMultiplier;
            AttackMultiplier = copy.AttackMultiplier;
            BuffExpireTurns = copy.BuffExpireTurns;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageMultiplier { get; set; }

        public double AttackMultiplier { get; set; }

        public int BuffExpireTurns { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class HealingPresenceDefinition : IHealingPresenceDefinition
    {
        /// <summary>
        /// Chains as healPercentage 0, count 1.
        /// </summary>
        public HealingPresenceDefinition()
            : this(0, 1)
        {
        }

        public HealingPresenceDefinition( double healPercentage, int count)
        {
            HealPercentage = healPercentage;
            Count = count;
            Type = AbilityTypes.HealingPresence;
        }

        public HealingPresenceDefinition(IHealingPresenceDefinition copy)
        {
            HealPercentage = copy.HealPercentage;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double HealPercentage { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class TreeOfHealingDefinition : ITreeOfHealingDefinition
    {
        public TreeOfHealingDefinition()
            : this(0, 0, 0, 0, 1)
        {
        }

        /// <summary>
        /// Arguments run heal multiplier, tree lifetime in turns, tree HP, cast range, then count.
        /// TreeOfCorruptionDefinition has the same shape, with a damage multiplier in place of the
        /// heal multiplier.
        /// </summary>
        public TreeOfHealingDefinition( double healMultiplier, int treeExpireTurns, int treeHP, int castRange, int count)
        {
            HealMultiplier = healMultiplier;
            TreeExpireTurns = treeExpireTurns;
            TreeHP = treeHP;
            CastRange = castRange;
            Count = count;
            Type = AbilityTypes.TreeOfHealing;
        }

        /// <summary>
        /// Copies all six values; the three integers are copied as they are, with no clamping.
        /// </summary>
        public TreeOfHealingDefinition(ITreeOfHealingDefinition copy)
        {
            HealMultiplier = copy.HealMultiplier;
            TreeExpireTurns = copy.TreeExpireTurns;
            TreeHP = copy.TreeHP;
            CastRange = copy.CastRange;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double HealMultiplier { get; set; }

        public int TreeExpireTurns { get; set; }

        public int TreeHP { get; set; }

        public int CastRange { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class DevourDefinition: IDevourDefinition
    {
        /// <summary>
        /// Chains as multiplier 0, count 1.
        /// </summary>
        public DevourDefinition()
            : this(0, 1)
        {
        }

        public DevourDefinition(double multiplier,int count)
        {
            Multiplier = multiplier;
            Count = count;
            Type = AbilityTypes.Devour;
        }

        public DevourDefinition(IDevourDefinition copy)
        {
            Multiplier = copy.Multiplier;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double Multiplier { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class SlamDefinition : ISlamDefinition
    {
        /// <summary>
        /// Chains as damageFactor 0, rangeAroundTarget 0, count 1.
        /// </summary>
        public SlamDefinition()
            : this(0, 0, 1)
        {
        }

        /// <summary>
        /// RangeAroundTarget is an int, unlike the double factor beside it.
        /// </summary>
        public SlamDefinition(double damageFactor, int rangeAroundTarget, int count)
        {
            DamageFactor = damageFactor;
            RangeAroundTarget = rangeAroundTarget;
            Count = count;
            Type = AbilityTypes.Slam;
        }

        public SlamDefinition(ISlamDefinition copy)
        {
            DamageFactor = copy.DamageFactor;
            RangeAroundTarget = copy.RangeAroundTarget;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageFactor { get; set; }

        public int RangeAroundTarget { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class DeviousStrikeDefinition: IDeviousStrikeDefinition
    {
        /// <summary>
        /// Chains so that both overwrite factors and MinHPLost are 0, with Count 1.
        /// </summary>
        public DeviousStrikeDefinition()
            : this(0, 0, 0, 1)
        {
        }

        /// <summary>
        /// The two overwrite factors are doubles and MinHPLost is an int.
        /// DeviousStrikeDefinition(0.5, 0.25, 10, 1) stores them in that order, followed by Count
        /// 1.
        /// </summary>
        public DeviousStrikeDefinition(double critChanceOverwriteFactor, double lightningJumpChanceOverwriteFactor, int minHPLost, int count)
        {
            CritChanceOverwriteFactor = critChanceOverwriteFactor;
            LightningJumpChanceOverwriteFactor = lightningJumpChanceOverwriteFactor;
            MinHPLost = minHPLost;
            Count = count;
            Type = AbilityTypes.DeviousStrike;
        }

        public DeviousStrikeDefinition(IDeviousStrikeDefinition copy)
        {
            CritChanceOverwriteFactor = copy.CritChanceOverwriteFactor;
            LightningJumpChanceOverwriteFactor = copy.LightningJumpChanceOverwriteFactor;
            MinHPLost = copy.MinHPLost;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double CritChanceOverwriteFactor { get; set; }

        public double LightningJumpChanceOverwriteFactor { get; set; }

        public int MinHPLost { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class WeaknessDefinition: IWeaknessDefinition
    {
        /// <summary>
        /// In this class the first 0 is BuffExpireTurns, because the turn count leads the argument
        /// list.
        /// </summary>
        public WeaknessDefinition()
            : this(0, 0, 0, 1)
        {
        }

        /// <summary>
        /// Unlike LockDefinition, this constructor takes the turn count first and the two damage
        /// factors after it. WeaknessDefinition(2, 1.5, 0.5, 1) means BuffExpireTurns 2,
        /// InitialAttackDamageFactor 1.5, OtherAttacksDamageFactor 0.5 and Count 1.
        /// </summary>
        public WeaknessDefinition( int buffExpireTurns, double initialAttackDamageFactor, double otherAttacksDamageFactor, int count)
        {
            InitialAttackDamageFactor = initialAttackDamageFactor;
            OtherAttacksDamageFactor = otherAttacksDamageFactor;
            BuffExpireTurns = buffExpireTurns;
            Count = count;
            Type = AbilityTypes.Weakness;
        }

        /// <summary>
        /// Copies by property name, so the differing argument order of the full constructor does
        /// not matter here.
        /// </summary>
        public WeaknessDefinition(IWeaknessDefinition copy)
        {
            InitialAttackDamageFactor = copy.InitialAttackDamageFactor;
            OtherAttacksDamageFactor = copy.OtherAttacksDamageFactor;
            BuffExpireTurns = copy.BuffExpireTurns;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double InitialAttackDamageFactor { get; set; }

        public double OtherAttacksDamageFactor { get; set; }

        public int BuffExpireTurns { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class TreeOfCorruptionDefinition : ITreeOfCorruptionDefinition
    {
        public TreeOfCorruptionDefinition()
            : this(0, 0, 0, 0, 1)
        {
        }

        /// <summary>
        /// Same argument order as TreeOfHealingDefinition's full constructor: multiplier, lifetime
        /// in turns, tree HP, cast range, count.
        /// </summary>
        public TreeOfCorruptionDefinition(double damageMultiplier, int treeExpireTurns, int treeHP, int castRange, int count)
        {
            DamageMultiplier = damageMultiplier;
            TreeExpireTurns = treeExpireTurns;
            TreeHP = treeHP;
            CastRange = castRange;
            Count = count;
            Type = AbilityTypes.TreeOfCorruption;
        }

        public TreeOfCorruptionDefinition(ITreeOfCorruptionDefinition copy)
        {
            DamageMultiplier = copy.DamageMultiplier;
            TreeExpireTurns = copy.TreeExpireTurns;
            TreeHP = copy.TreeHP;
            CastRange = copy.CastRange;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageMultiplier { get; set; }

        public int TreeExpireTurns { get; set; }

        public int TreeHP { get; set; }

        public int CastRange { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class ThickSkinDefinition: IThickSkinDefinition
    {
        /// <summary>
        /// Chains as damageBonus 0, count 1.
        /// </summary>
        public ThickSkinDefinition()
            : this(0, 1)
        {
        }

        public ThickSkinDefinition(double damageBonus, int count)
        {
            DamageBonus = damageBonus;
            Count = count;
            Type = AbilityTypes.ThickSkin;
        }

        public ThickSkinDefinition(IThickSkinDefinition copy)
        {
            DamageBonus = copy.DamageBonus;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageBonus { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class DeviousStepDefinition: IDeviousStepDefinition
    {
        public DeviousStepDefinition()
            : this(0, 0, 1)
        {
        }

        /// <summary>
        /// NumAffectedAttacksPerTurn is an int limit that sits next to the double reduction factor.
        /// DeviousStepDefinition(0.5, 2, 1) stores 0.5, 2 and 1 in that order.
        /// </summary>
        public DeviousStepDefinition(double damageReductionFactor, int numAffectedAttacksPerTurn, int count)
        {
            DamageReductionFactor = damageReductionFactor;
            NumAffectedAttacksPerTurn = numAffectedAttacksPerTurn;
            Count = count;
            Type = AbilityTypes.DeviousStep;
        }

        public DeviousStepDefinition(IDeviousStepDefinition copy)
        {
            DamageReductionFactor = copy.DamageReductionFactor;
            NumAffectedAttacksPerTurn = copy.NumAffectedAttacksPerTurn;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageReductionFactor { get; set; }

        public int NumAffectedAttacksPerTurn { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class MagicalAuraDefinition: IMagicalAuraDefinition
    {
        /// <summary>
        /// Chains as damageReductionFactor 0, count 1.
        /// </summary>
        public MagicalAuraDefinition()
            : this(0, 1)
        {
        }

        public MagicalAuraDefinition(double damageReductionFactor, int count)
        {
            DamageReductionFactor = damageReductionFactor;
            Count = count;
            Type = AbilityTypes.MagicalAura;
        }

        public MagicalAuraDefinition(IMagicalAuraDefinition copy)
        {
            DamageReductionFactor = copy.DamageReductionFactor;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageReductionFactor { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class BloodFrenzyDefinition: IBloodFrenzyDefinition
    {
        /// <summary>
        /// Chains so that the HP threshold and damage bonus are both 0, with Count 1.
        /// </summary>
        public BloodFrenzyDefinition()
            : this(0, 0, 1)
        {
        }

        /// <summary>
        /// The HP threshold comes first and the second argument is stored as DamageBonus.
        /// BloodFrenzyDefinition(0.3, 0.5, 1) sets ActivateIfBelowHP 0.3 and DamageBonus 0.5.
        /// </summary>
        public BloodFrenzyDefinition(double activateIfBelowHP, double damangeBonus, int count)
        {
            ActivateIfBelowHP = activateIfBelowHP;
            DamageBonus = damangeBonus;
            Count = count;
            Type = AbilityTypes.BloodFrenzy;
        }

        public BloodFrenzyDefinition(IBloodFrenzyDefinition copy)
        {
            ActivateIfBelowHP = copy.ActivateIfBelowHP;
            DamageBonus = copy.DamageBonus;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double ActivateIfBelowHP { get; set; }

        public double DamageBonus { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }

    public class TaintingPresenceDefinition: ITaintingPresenceDefinition
    {
        /// <summary>
        /// Chains as damageMultiplier 0, count 1.
        /// </summary>
        public TaintingPresenceDefinition()
            : this(0, 1)
        {
        }

        public TaintingPresenceDefinition(double damageMultiplier, int count)
        {
            DamageMultiplier = damageMultiplier;
            Count = count;
            Type = AbilityTypes.TaintingPresence;
        }

        /// <summary>
        /// Like the other copy constructors in this class list, it keeps the source's Type rather
        /// than restamping TaintingPresence.
        /// </summary>
        public TaintingPresenceDefinition(ITaintingPresenceDefinition copy)
        {
            DamageMultiplier = copy.DamageMultiplier;
            Count = copy.Count;
            Type = copy.Type;
        }

        public double DamageMultiplier { get; set; }

        public AbilityTypes Type { get; set; }

        public int Count { get; set; }
    }
}
