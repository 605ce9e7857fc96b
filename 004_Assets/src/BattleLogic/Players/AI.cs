/*
 * Scores and chooses actions for computer-controlled players. RuleBasedAI shuffles its unused
 * units with a seedable generator, takes the first, and hands that unit's actions to a chain of
 * playing rules. FastGreedyAI and DamagePreventionAI build those chains with OrElse, in priority
 * order. AttackRules keeps default attacks and rates each one with an IAttackFitness.
 * DamageMaximizer and its subclasses favour damage, kills and range. MaxDamageMinimizer favours
 * targets that could hurt the AI's own units most.
 */
using System;
using System.Collections.Generic;

using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Abilities;
using BattleLogic.Utils;
using HeroLinq;

namespace BattleLogic.Players
{
    /// <summary>
    /// Rates an attack by how dangerous its target is to the AI's own units, not by the damage the
    /// attack would deal.
    /// </summary>
    public class MaxDamageMinimizer : IAttackFitness
    {
        public MaxDamageMinimizer(BaseHeroPlayer ai)
        {
            AI = ai;
        }

        public BaseHeroPlayer AI { get; set; }

        /// <summary>
        /// Only SimpleRanged targets get a finite score. Any other target gets negative infinity,
        /// so it ranks below every scored attack.
        /// </summary>
        public virtual float Apply(AttackAction action, ITile from, HeroBattleState state)
        {
            if (action.Target is SimpleRanged)
                return MaxDamage(action.Target as SimpleRanged);
            return Single.NegativeInfinity;
        }

        /// <summary>
        /// The parameter is the attack's target, seen as a potential attacker. The result is the
        /// largest expected damage it could deal to any one of AI's current SimpleRanged units.
        /// AI.Units is read on each call, so the result follows the army as it changes.
        /// </summary>
        int MaxDamage(SimpleRanged attacker)
        {
            Func<DamageSystem, int> tileDefense = x => x.UnitStats.Resist;
            Func<DamageSystem, int> deDefense = x => x.UnitStats.Defense;

            // Magical damage is tested against UnitStats.Resist and physical damage against
            // UnitStats.Defense, matching the attacker's damage type.
            DamageType damageType = attacker.HasMagicalAttack() ? DamageType.Magical : DamageType.Physical;
            Func<DamageSystem, int> defense = damageType == DamageType.Magical ? tileDefense : deDefense;

            return AI.Units.OfType<SimpleRanged>().Max(unit => attacker.DamageSystem.DamagePrediction(unit.DamageSystem, defense(unit.DamageSystem), damageType, null).ExpectedValue());
        }
    }
}

namespace BattleLogic.Players
{
    public class DamageMaximizer : IAttackFitness
    {
        /// <summary>
        /// Shared stateless instance, used by the parameterless AttackRules constructor.
        /// </summary>
        public static IAttackFitness Instance = new DamageMaximizer();

        /// <summary>
        /// Scores an attack made from the tile 'from', which may be a planned move destination
        /// rather than the attacker's current tile.
        /// </summary>
        public virtual float Apply(AttackAction action, ITile from, HeroBattleState state)
        {
            DamagePrediction pred = action.MyDamagePrediction(from);
            int expectedValue = pred.ExpectedValue();
            float addtionalKillValue = 0;
            // Distance 1 (adjacent) adds nothing. Each extra hex adds 1, so a ranged attack scores
            // slightly higher than the same attack at point-blank range.
            int distanceValue = HexMath.Distance(from, action.Target.CurrentTile) - 1;
            // A predicted kill earns a bonus equal to the target's physical damage against the
            // attacker. Example: expected 12, target HP 10, bonus 5, distance 3 gives (12+5)*10+2
            // = 172.
            if (expectedValue >= action.Target.HP)
            {
                addtionalKillValue = action.Target.DamageSystem.PhysicalDamageAgainst(action.Attacker.DamageSystem);
            }
            float ret = (expectedValue + addtionalKillValue) * 10 + distanceValue;

            // Environment units ignore 'ret' and return from one of the branches below. The only
            // positive scores come from an explosion that hurts enemies more than friends, or from
            // attacking an allied environment unit.
            if (action.Target is EnvironmentUnit)
            {
                EnvironmentUnit target = action.Target as EnvironmentUnit;
                ExplodeOnDeath explodeAbility = action.Target.PassiveAbilities.FirstOrDefault(a => a is ExplodeOnDeath) as ExplodeOnDeath;

                // special handling after teh explode ability has been known
                if (explodeAbility != null)
                {
                    Dictionary<BaseUnit, DamagePrediction> predictions = explodeAbility.AllMinDamagePredictionsOn(action.Target.CurrentTile, state.Board);
                    int enemyDamage = 0;
                    int friendlyDamage = 0;

                    // A ranged attacker that is not long-ranged, or one standing on the target's
                    // tile, gets -100.
                    if (action.Attacker is SimpleRanged)
                    {
                        SimpleRanged attckSimpleRange = action.Attacker as SimpleRanged;
                        if (!attckSimpleRange.IsLongRanged() || HexMath.Distance(attckSimpleRange.CurrentTile, action.Target.CurrentTile) == 0)
                        {
                            return -100;
                        }
                    }
                    foreach (var item in predictions)
                    {
                        // A unit counts as an enemy only if its owner differs from both the
                        // attacker's owner and the target's Ally, and it is not an environment
                        // unit. Everything else, including the attacker's own units, counts as
                        // friendly damage.
                        if (action.Attacker.Owner != item.Key.Owner && action.Attacker.Owner != target.Ally && !(item.Key is EnvironmentUnit))
                        {
                            enemyDamage += item.Value.Max;
                        }
                        else
                        {
                            friendlyDamage += item.Value.Max;
                        }
                    }
                    // The explosion is worth attacking only if it damages at least one enemy and
                    // the enemy total is not below the friendly total. The score uses only the
                    // enemy damage.
                    int totalValueDamage = enemyDamage - friendlyDamage;
                    if (enemyDamage == 0 || totalValueDamage < 0)
                    {
                        return -100;
                    }
                    else
                    {
                        return enemyDamage * 10 + distanceValue;
                    }
                }
                else if (target.Ally != null && target.Ally != target.Owner)
                {
                    // Attacking an environment unit allied to someone else scores only when the
                    // attacker is not on that ally's side.
                    if (action.Attacker.Owner != target.Ally)
                    {
                        int numAllies = 0;
                        // For a target with TreeHealAbility, each adjacent damaged unit owned by
                        // the target's Ally adds the attacker's OriginalHP to the damage term.
                        if (target.PassiveAbilities.Find(ab => ab is TreeHealAbility) != null)
                        {
                            for (int i = 0; i < target.CurrentTile.Neighbors().Count; i++)
                            {
                                BaseUnit unit = target.CurrentTile.Neighbors()[i].GetContent(state.Board) as BaseUnit;
                                if (unit != null && unit.Owner == target.Ally && unit.DamageSystem.HasDamage)
                                {
                                    numAllies++;
                                }
                            }
                        }
                        // Damage is capped at the target's HP, so overkill adds nothing. Example:
                        // expected 15, HP 8, one damaged ally with OriginalHP 20, distance 1 gives
                        // (8+20)*10+0 = 280.
                        return (Math.Min(expectedValue, target.HP) + numAllies * action.Attacker.DamageSystem.OriginalHP) * 10 + distanceValue;
                    }
                    else
                    {
                        return -100;
                    }
                }
                else
                {
                    return -100;
                }
            }

            return ret;
        }

	}
}

namespace BattleLogic.Players
{
    /// <summary>
    /// Doubles the DamageMaximizer score for targets of the configured UnitClass. Negative scores
    /// such as -100 become more negative.
    /// </summary>
    public class ClassPreference : DamageMaximizer
    {
        UnitClass klass;
        public ClassPreference(UnitClass klass)
        {
            this.klass = klass;
        }

        public override float Apply(AttackAction action, ITile from, HeroBattleState state)
        {
            float retValue = base.Apply(action, from, state);
            if (action.Target.DamageSystem.Class == klass)
            {
                return retValue * 2;
            }
            return retValue;
        }
    }
}

namespace BattleLogic.Players
{
    public class KillerStackPreference : DamageMaximizer
    {
        private BaseHeroPlayer player;
        private RegimentScoreCalculator calculator;

        public KillerStackPreference(BaseHeroPlayer player, RegimentScoreCalculator calculator)
        {
            this.player = player;
            this.calculator = calculator;
        }


        /// <summary>
        /// The favoured unit is recomputed on every call from the player's current SimpleRanged
        /// units.
        /// </summary>
        public override float Apply(AttackAction action, ITile from, HeroBattleState state)
        {
            float retValue = base.Apply(action, from, state);

            // OrderBy sorts ascending, so Last picks the unit with the highest RegimentScore.
            SimpleRanged smallestRegiment = player.Units.OfType<SimpleRanged>().OrderBy<SimpleRanged, float>(unit => calculator.RegimentScore(unit.DamageSystem)).Last();
            if (smallestRegiment == action.Target)
            {
                return retValue * 2;
            }

            return retValue;
        }
    }
}

namespace BattleLogic.Players
{
    /// <summary>
    /// Doubles the score against targets that are not long-ranged; RangedPreference below does the
    /// opposite.
    /// </summary>
    public class MeleePreference : DamageMaximizer
    {
        public MeleePreference()
        { }

        public override float Apply(AttackAction action, ITile from, HeroBattleState state)
        {
            float retValue = base.Apply(action, from, state);
            SimpleRanged rangedUnit = action.Target as SimpleRanged;
            if (!rangedUnit.IsLongRanged())
            {
                return retValue * 2;
            }
            return retValue;
        }
    }

    public class RangedPreference : DamageMaximizer
    {
        public RangedPreference()
        { }

        public override float Apply(AttackAction action, ITile from, HeroBattleState state)
        {
            float retValue = base.Apply(action, from, state);
            SimpleRanged rangedUnit = action.Target as SimpleRanged;
            if (rangedUnit.IsLongRanged())
            {
                return retValue * 2;
            }
            return retValue;
        }
    }
}

namespace BattleLogic.Players
{
    /// <summary>
    /// Restricts attacks to those made by a unit that will end next to a damaged friendly unit.
    /// Healer units use it so they attack only where they can also heal.
    /// </summary>
    public class HealAttackRules : AttackRules
    {
        public HealAttackRules()
        {
        }

        /// <summary>
        /// A unit is healable only if it has the same owner as the caster and has taken damage. A
        /// null caster or null unit gives false.
        /// </summary>
        public static bool IsHealableFriendly(BaseHeroPlayer caster, BaseUnit other)
        {
            if (caster != null && other != null && other.Owner == caster && other.DamageSystem.HasDamage)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns null when the unit or tile is null, and an empty list when no neighbour
        /// qualifies. The unit itself is never included, even if it is damaged.
        /// </summary>
        public static List<BaseUnit> HealableFriendliesAround(BaseUnit unit, ITile to, HeroBattleState state)
        {
            List<BaseUnit> retList = null;
            if (unit != null && to != null)
            {
                retList = new List<BaseUnit>();
                foreach (var neighbor in to.Neighbors())
                {
                    BaseUnit neighborUnit = neighbor.GetContent(state.Board) as BaseUnit;
                    if (neighborUnit != null && neighborUnit != unit && IsHealableFriendly(unit.Owner, neighborUnit))
                        retList.Add(neighbor.GetContent(state.Board) as BaseUnit);
                }
                return retList;
            }
            else
                return null;
        }

        /// <summary>
        /// Does the same check as HealableFriendliesAround but stops at the first match and never
        /// returns null.
        /// </summary>
        public static bool HasHealableFriendlyAround(BaseUnit unit, ITile to, HeroBattleState state)
        {
            if (unit != null && to != null)
            {
                foreach (var neighbor in to.Neighbors())
                {
                    BaseUnit neighborUnit = neighbor.GetContent(state.Board) as BaseUnit;
                    if (neighborUnit != null && unit != neighborUnit && IsHealableFriendly(unit.Owner, neighborUnit))
                        return true;
                }
            }
            return false;
        }

        public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            // Starts from the attacks that AttackRules keeps. Actions that are not
            // TileObjectActions are dropped.
            foreach (PlayerAction action in base.Filter(actions, state))
            {
                TileObjectAction ta = action as TileObjectAction;
                if (ta != null)
                {
                    BaseUnit healer = ta.Source as BaseUnit;
                    ITile tile = healer.CurrentTile;
                    // For a move-then-attack sequence, neighbours are checked around the move's
                    // destination, where the healer will stand after acting.
                    if (action is SequenceAction)
                    {
                        SequenceAction sequence = action as SequenceAction;
                        MoveAction move = sequence.Actions[0] as MoveAction;
                        if (move != null)
                        {
                            tile = move.To;
                        }
                    }
                    if (HealAttackRules.HasHealableFriendlyAround(healer, tile, state))
                        yield return action;
                }
            }
        }
    }
}
namespace BattleLogic.Players
{
    /// <summary>
    /// Keeps default attacks and rates them with the configured fitness function. Move-then-attack
    /// sequences also get a terrain bonus for the destination.
    /// </summary>
    public class AttackRules : FitnessSelectionRule
    {
        IAttackFitness fitnessFunction;

        public AttackRules()
        {
            this.fitnessFunction = DamageMaximizer.Instance;
        }

        public AttackRules(IAttackFitness fitnessFunction)
        {
            this.fitnessFunction = fitnessFunction;
        }

        /// <summary>
        /// Keeps default attacks but drops any that move onto an item.
        /// </summary>
        public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            return actions.Where(a => a.IsDefaultAttack() && !a.IsMoveToItem());
        }

        /// <summary>
        /// Returns a value for every accepted shape and never null. Any SequenceAction other than
        /// exactly [MoveAction, attack] throws. Actions that are neither sequences nor
        /// AttackActions score 0.
        /// </summary>
        public override float? Fitness(PlayerAction action, HeroBattleState state)
        {
            if (action is SequenceAction)
            {
                var seq = action as SequenceAction;
                if (seq.Actions.Length == 2)
                {
                    if (seq.Actions[0] is MoveAction)
                    {
                        var ret = 0f;
                        var atk = seq.Actions[1] as AttackAction;
                        var mov = seq.Actions[0] as MoveAction;
                        // The attack is scored from the move's destination, and terrain advantage
                        // is added for going from the unit's current tile to that destination.
                        ret = fitnessFunction.Apply(atk, mov.To, state);
                        ret += TerrainHelpers.TerrainAdvantage(mov.Source.CurrentTile, mov.To, state.Board, mov.Source as BaseUnit);
                        return ret;
                    }
                    else
                    {
                        throw new HeroGameModelException(String.Format("Unknown fitness for action: '{0}'", action));
                    }
                }
                else
                {
                    throw new HeroGameModelException(String.Format("Unknown fitness for action: '{0}'", action));
                }
            }
            else if (action is AttackAction)
            {
                var atk = action as AttackAction;
                var ret = fitnessFunction.Apply(atk, atk.Source.CurrentTile, state);
                return ret;
            }

            return 0f;
        }
    }
}

namespace BattleLogic.Players
{
    /// <summary>
    /// Acts with one unit per step. Which unit goes next depends only on the random generator's
    /// state, so a fixed seed gives reproducible play.
    /// </summary>
    public class RuleBasedAI : RandomizablePlayer
    {
        protected IPlayingRule rules;

        protected System.Random random;
        public RuleBasedAI(IPlayingRule rules)
        {
            // Every instance starts with seed 0 until SetSeed is called. Subclasses pass null
            // rules and set 'rules' after this constructor runs.
            random = new DetRNG(0);
            this.rules = rules;
        }

        protected virtual IPlayingRule GetRulesForUnit(BaseUnit unit)
        {
            return rules;
        }

        /// <summary>
        /// Collects units whose turn is not over, then shuffles them in place with a Fisher–Yates
        /// pass. Example with 3 units: slot 0 swaps with a random slot 0–2, then slot 1 swaps with
        /// slot 1 or 2.
        /// </summary>
        protected virtual List<TileObject> OrderedUnusedUnits()
        {
            var unused = new List<TileObject>();
            for (int i = 0; i < Units.Count; i++)
            {
                if (!Units[i].IsTurnOver())
                {
                    unused.Add(Units[i]);
                }
            }

            for (int i = 0; i < unused.Count - 1; i++)
            {
                int idx = random.Next(unused.Count - i);
                TileObject to = unused[i];
                unused[i] = unused[idx + i];
                unused[idx + i] = to;
            }
            return unused;
        }

        /// <summary>
        /// Returns nothing when every unit has finished its turn. Otherwise only the first shuffled
        /// unit's actions go to its rule chain.
        /// </summary>
        public override IEnumerable<PlayerAction> PlayStep(HeroBattleState battle)
        {
            var unused = OrderedUnusedUnits();
            if (unused.Count == 0)
            {
                return HeroLinq.Enumerable.Empty<PlayerAction>();
            }
            var unit = unused[0] as BaseUnit;
            var actions = unit.Actions(battle.Board).ToArray();
            return GetRulesForUnit(unit).PlayStep(actions, battle);
        }

        /// <summary>
        /// Replaces the generator, so later shuffles depend only on the new seed.
        /// </summary>
        public override void SetSeed(int seed)
        {
            random = new DetRNG(seed);
        }
    }
}
namespace BattleLogic.Players
{
    public class FastGreedyAI : RuleBasedAI
    {
        public MovingRules MovingRules;
        public AttackRules AttackRules;
        public HealingRules HealingRules;
        public HealAttackRules HealAttackRules;
        IPlayingRule healerRules;
        /// <summary>
        /// Static and shared by every FastGreedyAI instance and by DamagePreventionAI.
        /// </summary>
        public static AbilitiesRule AbilitiesUsage = new AbilitiesRule();

        /// <summary>
        /// A unit counts as a healer if it has a HealingPresence passive ability. A null unit is
        /// not a healer.
        /// </summary>
        public static bool IsHealer(BaseUnit unit)
        {
            if (unit != null && unit.PassiveAbilities.Find(ab => ab is HealingPresence) != null)
                return true;
            
            return false;
        }

        public FastGreedyAI(AttackRules attackRules) : base(null)
        {
            AttackRules = attackRules;
            MovingRules = new MovingRules(this);
            HealingRules = new HealingRules(this);
            HealAttackRules = new HealAttackRules();
            // Non-healers try retreating first, then abilities, attacks and moves, and finally
            // yield. Healers skip retreat and try heal-side attacks and healing before ordinary
            // attacks.
            rules = new RetreatRules(this).OrElse(AbilitiesUsage.OrElse(AttackRules.OrElse(MovingRules.OrElse(new YieldRule(this)))));
            healerRules = AbilitiesUsage.OrElse(HealAttackRules.OrElse(HealingRules.OrElse(AttackRules.OrElse(MovingRules.OrElse(new YieldRule(this))))));
        }

        public FastGreedyAI()
            : this(new AttackRules())
        { }

        protected override IPlayingRule GetRulesForUnit(BaseUnit unit)
        {
            if (IsHealer(unit))
            {
                return healerRules;
            }
            return rules;
        }

        /// <summary>
        /// Non-healers compare as 0 and healers as 1, so sorting puts every healer after every
        /// non-healer.
        /// </summary>
        private int SortHealers(TileObject a, TileObject b)
        {
            var nonHealerValueA = 0;
            var nonHealerValueB = 0;
            if (IsHealer(a as BaseUnit))
            {
                nonHealerValueA = 1;
            }
            if (IsHealer(b as BaseUnit))
            {
                nonHealerValueB = 1;
            }

            return nonHealerValueA - nonHealerValueB;
        }

        /// <summary>
        /// PlayStep takes the first unit, so a healer is chosen only after all non-healers have
        /// used their turns. List.Sort is not stable, so order within each group may differ from
        /// the shuffle.
        /// </summary>
        protected override List<TileObject> OrderedUnusedUnits()
        {
            var orderedUnusedUnits = base.OrderedUnusedUnits();
            orderedUnusedUnits.Sort(SortHealers);
            return orderedUnusedUnits;
        }
    }
}
namespace BattleLogic.Players
{
    public class EnvironmentAI : FastGreedyAI
    {
        public EnvironmentAI(AttackRules attackRules) : base(attackRules) { }

        public EnvironmentAI() : base() { }
    }
}

namespace BattleLogic.Players
{
    /// <summary>
    /// Uses abilities first, then attacks scored by MaxDamageMinimizer on this player's own units,
    /// then moves, and finally yields.
    /// </summary>
    public class DamagePreventionAI : RuleBasedAI
    {
        public DamagePreventionAI() : base(null)
        {
            rules = FastGreedyAI.AbilitiesUsage
                .OrElse(new AttackRules(new MaxDamageMinimizer(this))
                .OrElse(new MovingRules(this)
                .OrElse(new YieldRule(this))));
        }
    }
}
