/*
 * Tracks one stack of identical units as a unit count plus the hit points left on the top unit,
 * and turns attack, defense and stack size into rolled or predicted damage. CalculateDamage draws
 * a base roll, optional crit and lightning extras and a decimate bonus from the shared Random. It
 * records each of these in DamageParts, which it clears at the start of every roll. DealDamage and
 * the two Heal overloads move HP between the unit count and residualHP, so HP() equals per-unit HP
 * times units minus what the top unit has lost. WithModifiedStats builds a copy under new stats
 * that keeps the current wounds.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Tiles;

namespace BattleLogic
{
    public class DamageSystem
    {
        public DamageSystem(IStats unitStats, int stackSize, Random generator, UnitClass klass)
        {
            this.damageParts = new List<DamagePart>();
            UnitStats = unitStats;
            UnitsLeft = stackSize;
            RandomGenerator = generator;
            Class = klass;
            // Flat HP sits on the top unit: HP 10, HPFlat 3 and a stack of 5 give residualHP 13
            // and OriginalHP 10*5 - (10-13) = 53.
            this.residualHP = unitStats.HP + unitStats.HPFlat;
            this.originalHP = HP();
        }

        /// <summary>
        /// Without an explicit class the stack is a Guardian, which the counter table gives no
        /// decimate relations.
        /// </summary>
        public DamageSystem(IStats unitStats, int stackSize, Random generator) : this(unitStats, stackSize, generator, UnitClass.Guardian) { }

        public double MinMultiplier = 0.7;
        public double MaxMultiplier = 1.5;

        private int residualHP;
        private int originalHP;

        public IStats UnitStats { get; set; }
        public int UnitsLeft { get; set; }
        public Random RandomGenerator { get; set; }
        public UnitClass Class { get; set; }
        public int OriginalHP { get { return originalHP; } }
        public bool HasDamage { get { return OriginalHP > HP(); } }

        /// <summary>
        /// The copy starts from the modified stats but carries over the multipliers, residualHP and
        /// originalHP, so existing damage persists. It uses the same Random instance and starts
        /// with an empty parts list.
        /// </summary>
        public DamageSystem WithModifiedStats(Func<IStats, IStats> modifier)
        {
            var damageSystem = new DamageSystem(modifier(UnitStats), UnitsLeft, RandomGenerator, Class);
            damageSystem.MinMultiplier = MinMultiplier;
            damageSystem.MaxMultiplier = MaxMultiplier;
            damageSystem.residualHP = residualHP;
            damageSystem.originalHP = originalHP;
            return damageSystem;
        }

        /// <summary>
        /// Example with per-unit HP 10, residualHP 4 and 5 units (HP 44): damage 17 removes the top
        /// unit and leaves 13. It then sets residualHP to 10 - 3 = 7 and removes 1 more unit,
        /// giving 3 units and HP 27.
        /// </summary>
        public void DealDamage(int damage)
        {
            // Damage exactly equal to residualHP takes the else branch, so the top unit dies
            // instead of staying at zero HP.
            if (damage < residualHP)
            {
                residualHP -= damage;
            }
            else
            {
                UnitsLeft -= 1;
                var leftoverDamage = damage - residualHP;
                // An exact multiple of unit HP leaves a full top unit: leftover 10 gives
                // residualHP 10 and removes one more unit.
                residualHP = UnitStats.HP - leftoverDamage % UnitStats.HP;
                UnitsLeft -= (leftoverDamage / UnitStats.HP);
            }
        }

        /// <summary>
        /// Mirrors DealDamage without changing state: with residualHP 4 and unit HP 10, damage 17
        /// kills 1 + 13/10 = 2 units.
        /// </summary>
        public int KillsEstimation(int damage)
        {
            if (damage < residualHP)
            {
                return 0;
            }
            var leftoverDamage = damage - residualHP;
            return 1 + leftoverDamage / UnitStats.HP;
        }

        /// <summary>
        /// Heals a share of OriginalHP, capped at OriginalHP, rebuilds units and residualHP from
        /// the new total and returns the HP gained. A stack at zero units comes back with at least
        /// one.
        /// </summary>
        public int Heal(double healPercentage)
        {
            var healAmount = HealEstimation(healPercentage);
            var healedHP = HealEstimation(healPercentage) - HP();

            // With unit HP 10, a new total of 27 gives 3 units with residualHP 7, while a total of
            // 6 gives 1 unit with residualHP 6.
            if (healAmount <= UnitStats.HP)
            {
                UnitsLeft = 1;
                residualHP = healAmount;
            }
            else
            {
                UnitsLeft = (int)Math.Ceiling((double)healAmount / (double)UnitStats.HP);
                residualHP = healAmount - (UnitsLeft - 1) * UnitStats.HP;
            }

            return healedHP;
        }

        /// <summary>
        /// Adds a flat amount capped at OriginalHP and reports what was gained. With unit HP 10, HP
        /// 27 and a heal of 15, the new total of 42 gives 5 units, residualHP 2, hpHealed 15 and
        /// unitsHealed 2.
        /// </summary>
        public void Heal(int healAmount, out int hpHealed, out int unitsHealed)
        {
            var unitsBefore = UnitsLeft;
            var hpBefore = HP();

            var newHP = Math.Min(OriginalHP, hpBefore + healAmount);
            // A new total of zero gives zero units with residualHP equal to a full unit, so HP()
            // stays zero.
            UnitsLeft = (int)Math.Ceiling((double)newHP / (double)UnitStats.HP);
            residualHP = newHP - (UnitsLeft - 1) * UnitStats.HP;

            // Reporting
            hpHealed = newHP - hpBefore;
            unitsHealed = UnitsLeft - unitsBefore;
        }

        /// <summary>
        /// Returns the total HP after healing, not the amount healed: round(percentage ×
        /// OriginalHP) is added to current HP and capped at OriginalHP.
        /// </summary>
        public int HealEstimation(double healPercentage)
        {
            var healAmount = (int)Math.Round(healPercentage * originalHP);
            var healAmountActual = Math.Min(originalHP, HP() + healAmount);
            return healAmountActual;
        }

        public int PhysicalDamageAgainst(DamageSystem other)
        {
            return CalculateDamage(other, other.UnitStats.Defense);
        }

        public int MagicalDamageAgainst(DamageSystem other)
        {
            return CalculateDamage(other, other.UnitStats.Resist);
        }

        /// <summary>
        /// A negative unit count counts as zero, so a wiped stack deals only its flat damage.
        /// </summary>
        public int DamageMin()
        {
            return UnitStats.DamageMin * Math.Max(UnitsLeft, 0) + UnitStats.DamageMinFlat;
        }

        public int DamageMax()
        {
            return UnitStats.DamageMax * Math.Max(UnitsLeft, 0) + UnitStats.DamageMaxFlat;
        }

        public int HP()
        {
            return UnitStats.HP * UnitsLeft - (UnitStats.HP - residualHP);
        }

        public int ResidualHP()
        {
            return residualHP;
        }

        public bool IsDead()
        {
            return HP() <= 0;
        }

        private List<DamagePart> damageParts;

        public List<DamagePart> DamageParts
        {
            get { return damageParts; }
        }

        public void ScaleParts(double preMultiplier)
        {
            if (damageParts != null)
            {
                for (int i = 0; i < damageParts.Count; i++)
                {
                    damageParts[i] = new DamagePart(damageParts[i].Type, (int)(damageParts[i].Amount * preMultiplier));
                }
            }
        }

        /// <summary>
        /// Parts are added in a fixed order: Base, then Critical and Lightning only when rolled,
        /// then Decimate whenever the running total is positive. The Random draws follow the same
        /// order, so a seeded generator reproduces the same roll.
        /// </summary>
        private int CalculateDamage(DamageSystem other, int defenseValue)
        {
            damageParts.Clear();
            var multiplier = EffectivenessMultiplier(defenseValue);

            // Applying effectiveness and random damage
            var damage = RandomDamage(multiplier);
            if (RollChanceHit(UnitStats.CriticalHitChance))
            {
                damage += AddFlatDamage(multiplier, DamagePartType.Critical, UnitStats.CriticalHitBonusDamage, UnitStats.CriticalHitBonusDamage);
            }

            if (RollChanceHit(UnitStats.LightningJumpChance))
            {
                damage += AddFlatDamage(multiplier, DamagePartType.Lightning, UnitStats.LightningHitBonusDamageMin, UnitStats.LightningHitBonusDamageMax);
            }

            // Decimate applies to the base plus any rolled extras, and its part is recorded even
            // when the classes do not counter and it is zero.
            if (damage > 0)
            {
                var decimateDmg = DecimateDamage(other, damage);
                damage += decimateDmg;
                damageParts.Add(new DamagePart(DamagePartType.Decimate, decimateDmg));
            }

            return damage;
        }

        int DecimateDamage(DamageSystem other, int effectiveDamage)
        {
            // Example: 40 damage with DecimateBonus 0.25 against a countered class adds 10.
            if (CounterTable.Counters(Class, other.Class))
            {
                return (int)System.Math.Round(effectiveDamage * UnitStats.DecimateBonus);
            }
            return 0;
        }

        /// <summary>
        /// Random.Next excludes its upper bound, hence damageMax + 1 so the maximum can be rolled;
        /// the roll is then scaled by the effectiveness multiplier.
        /// </summary>
        private int AddFlatDamage(double multiplier, DamagePartType damageType, int damageMin, int damageMax)
        {
            var damage = (int)Math.Round(RandomGenerator.Next(damageMin, damageMax + 1) * multiplier);
            damageParts.Add(new DamagePart(damageType, damage));
            return damage;
        }

        private int RandomDamage(double multiplier)
        {
            var damage = (int)Math.Round(RandomGenerator.Next(DamageMin(), DamageMax() + 1) * multiplier);
            damageParts.Add(new DamagePart(DamagePartType.Base, damage));
            return damage;
        }

        /// <summary>
        /// Gives a fixed range instead of a roll: the base bounds are scaled by effectiveness and
        /// each gets its own decimate bonus. Crit and lightning are folded into the bounds only
        /// when their chance is effectively certain; otherwise they are reported as averages. It
        /// appends to DamageParts, which only CalculateDamage clears.
        /// </summary>
        public DamagePrediction DamagePrediction(DamageSystem other, int defenseValue, DamageType damageType, ITile tile = null, double damageBonus = 0.0)
        {
            var min = DamageMin();
            var max = DamageMax();
            var multiplier = EffectivenessMultiplier(defenseValue);
            var minRandomDamage = (int)Math.Round(min * multiplier);
            var maxRandomDamage = (int)Math.Round(max * multiplier);

            if (minRandomDamage > 0)
            {
                var minDecimateDamage = DecimateDamage(other, minRandomDamage);
                var maxDecimateDamage = DecimateDamage(other, maxRandomDamage);
                minRandomDamage += minDecimateDamage;
                maxRandomDamage += maxDecimateDamage;
                // The recorded Decimate part is the rounded midpoint, so decimate bonuses of 4 and
                // 7 give 6.
                var decimateDamage = (int)Math.Round((minDecimateDamage + maxDecimateDamage) * 0.5);
                damageParts.Add(new DamagePart(DamagePartType.Decimate, decimateDamage));
            }

            // Pessimistic prediction - the chance is bigger or equal to 100% when we are calculating the damage precisely -> we should add it to the overall average damage
            if (UnitStats.CriticalHitChance >= 0.999)
            {
                minRandomDamage += AverageCritDamage();
                maxRandomDamage += AverageCritDamage();
            }

            if (UnitStats.LightningJumpChance >= 0.999)
            {
                minRandomDamage += UnitStats.LightningHitBonusDamageMin; // Means 100% guarant chance
                maxRandomDamage += UnitStats.LightningHitBonusDamageMax; // Means 100% guarant chance
            }

            return new DamagePrediction(minRandomDamage, maxRandomDamage, AverageCritDamage(), AverageLightningDamage(), damageType);
        }

        /// <summary>
        /// Expected crit extra before effectiveness scaling: chance 0.25 with bonus 20 gives 5.
        /// </summary>
        public int AverageCritDamage()
        {
            return (int)Math.Round(UnitStats.CriticalHitChance * UnitStats.CriticalHitBonusDamage);
        }

        public int AverageLightningDamage()
        {
            // Averages the two bounds weighted by chance and truncates: chance 0.5, min 10 and max
            // 20 give (5 + 10) × 0.5 = 7.
            var avgLightningDmgPerc = UnitStats.LightningJumpChance * UnitStats.LightningHitBonusDamageMin;
            var avgLightningDmgExtra = UnitStats.LightningJumpChance * UnitStats.LightningHitBonusDamageMax;
            return (int)((avgLightningDmgPerc + avgLightningDmgExtra) * 0.5);
        }

        public DamagePrediction PhysicalDamagePrediction(DamageSystem damageSystem)
        {
            return DamagePrediction(damageSystem, damageSystem.UnitStats.Defense, DamageType.Physical, null, 0.0);
        }

        public DamagePrediction MagicalDamagePrediction(DamageSystem damageSystem)
        {
            return DamagePrediction(damageSystem, damageSystem.UnitStats.Resist, DamageType.Magical, null, 0.0);
        }

        private bool RollChanceHit(double chance)
        {
            // NextDouble stays below 1, so a chance of 1 or more always hits.
            return RandomGenerator.NextDouble() <= chance;
        }

        /// <summary>
        /// Example: Attack 12 against defense 8 gives 1.5; Attack 5 against defense 10 gives 0.5,
        /// which the default floor raises to 0.7. A zero defense throws instead of dividing.
        /// </summary>
        double EffectivenessMultiplier(int defenseValue)
        {
            if (defenseValue == 0)
            {
                throw new HeroGameModelException("defenseValue is Zero");
            }

            var multiplier = ((double)UnitStats.Attack) / defenseValue;
            if (multiplier < MinMultiplier)
            {
                return MinMultiplier;
            }

            if (multiplier > MaxMultiplier)
            {
                return MaxMultiplier;
            }

            return multiplier;
        }
    }
}
