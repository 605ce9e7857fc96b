/*
 * Game unit that keeps base stats, folds a list of stat modifiers over them into cached effective
 * stats, and resolves attacks and damage predictions against another unit. An attack goes through
 * Attack or MagicalAttack into DealDamageTo. There, base damage comes from the DamageSystem, its
 * Decimate part is rescaled by BonusesMultiplier, and the whole is multiplied by the
 * multiplicative modifiers of both attacker and defender. Tile and additive bonus parts are then
 * added and scaled before the defender takes the total. The prediction methods follow the same
 * order on Min and Max without touching HP. Any change to base stats or modifiers clears the
 * cached stats, and AddModifier and RemoveModifier also push the recomputed stats into
 * DamageSystem.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Abilities;
using HeroLinq;
using BattleLogic.Tiles;
using BattleLogic.StatsModifiers;

namespace BattleLogic.Units
{
    public class BaseUnit : MovableUnit, IAttackable, IAttacker, INameable
    {
        /// <summary>
        /// Replaced with zero stats by the getters whenever it is null.
        /// </summary>
        private Stats _baseStats;

        /// <summary>
        /// Invoked only from DispatchAttackEvent, so it fires only when an EventDispatcher is set.
        /// </summary>
        public System.Action<UnitAttackedEvent> OnUnitAttacked;

        /// <summary>
        /// Both sides of an attack are consulted: DealDamageTo and the predictions read the
        /// attacker's list and the defender's list.
        /// </summary>
        public List<IDamagePartModifier> AdditiveBonusModifiers;
        /// <summary>
        /// Combined by multiplication in ComputeMultipliers, the attacker's entries before the
        /// defender's.
        /// </summary>
        public List<IDamagePostMultiplier> MultiplicativeBonusModifiers;

        /// <summary>
        /// Effective stats, rebuilt by UnitStats on the next read after any code sets this to null.
        /// </summary>
        private IStats _cachedModifiedStats;

        /// <summary>
        /// Sets DamageMin equal to DamageMax, so a unit built this way has fixed base damage before
        /// modifiers, and passes the stats to both BaseStats and the new DamageSystem.
        /// </summary>
        public BaseUnit(BaseHeroPlayer owner,
                        ITile tile,
                        Board board,
                        int movementRange,
                        int hp,
                        int attack,
                        List<IActiveAbility> abilities,
                        GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, eventDispatcher)
        {
            var stats = Stats.Zero();
            stats.HP = hp;
            stats.DamageMin = attack;
            stats.DamageMax = attack;
            stats.Attack = 1.0d;
            stats.Defense = 1;
            stats.Resist = 1;
            stats.BonusesMultiplier = 1.0d;
            stats.Movement = movementRange;
            BaseStats = stats;
            this.DamageSystem = new DamageSystem(stats, 1, new DetRNG(0));
            this.Name = NameGenerator.GenerateName(this);

            this.Abilities = abilities;
            this.PassiveAbilities = new List<IPassiveAbility>();

            // Only this constructor sets CanBeRelocated; the DamageSystem-based constructor does
            // not assign it.
            this.CanBeRelocated = true;
            StatModifiers = new List<IStatsModifier>();

            AdditiveBonusModifiers = new List<IDamagePartModifier>();
            MultiplicativeBonusModifiers = new List<IDamagePostMultiplier>();
        }

        /// <summary>
        /// Takes its stats from an existing DamageSystem and overrides only their Movement;
        /// abilities start empty.
        /// </summary>
        public BaseUnit(BaseHeroPlayer owner,
                        ITile tile,
                        Board board,
                        int movementRange,
                        DamageSystem damageSystem,
                        GameStateEventDispatcher eventDispatcher = null)
            : base(owner, tile, board, movementRange, eventDispatcher)
        {
            // If UnitStats is not a Stats, the cast gives null and the BaseStats getter on the
            // next line substitutes zero stats before Movement is written.
            BaseStats = damageSystem.UnitStats as Stats;
            BaseStats.Movement = movementRange;
            this.DamageSystem = damageSystem;
            this.Name = NameGenerator.GenerateName(this);

            this.Abilities = new List<IActiveAbility>();
            this.PassiveAbilities = new List<IPassiveAbility>();

            StatModifiers = new List<IStatsModifier>();

            AdditiveBonusModifiers = new List<IDamagePartModifier>();
            MultiplicativeBonusModifiers = new List<IDamagePostMultiplier>();
        }

        public string Name { get; set; }

        public DamageSystem DamageSystem { get; set; }

        //List of Modifiers currently applied to this unit. Cast's Buffs and Debuffs are both stored in this list.
        public List<IStatsModifier> StatModifiers { get; private set; }

        /// <summary>
        /// Additive bonuses change without notice: unlike the multiplicative overloads, no event is
        /// emitted.
        /// </summary>
        public void AddDamageBonus(IDamagePartModifier bonus)
        {
            AdditiveBonusModifiers.Add(bonus);
        }

        public void RemoveDamageBonus(IDamagePartModifier bonus)
        {
            // List.Remove drops only the first matching entry, so a bonus added twice keeps one
            // copy.
            AdditiveBonusModifiers.Remove(bonus);
        }

        public void AddDamageBonus(IDamagePostMultiplier bonus)
        {
            MultiplicativeBonusModifiers.Add(bonus);
            // The flag is true here and false in RemoveDamageBonus, so listeners can tell an
            // addition from a removal.
            EventDispatcher?.EmitEvent(new BonusPostMultiplierChangedEvent(this, bonus, true));
        }

        public void RemoveDamageBonus(IDamagePostMultiplier bonus)
        {
            MultiplicativeBonusModifiers.Remove(bonus);
            EventDispatcher?.EmitEvent(new BonusPostMultiplierChangedEvent(this, bonus, false));
        }

        //Adds a Modifier to this unit.
        public void AddModifier(IStatsModifier buffOrDebuff)
        {
            // Cleared before adding so the UnitStats read below recomputes with the new modifier,
            // and DamageSystem then computes damage from the modified stats.
            _cachedModifiedStats = null;
            // Duplicates are allowed; the same modifier added twice is applied twice in the fold.
            StatModifiers.Add(buffOrDebuff);
            DamageSystem.UnitStats = UnitStats;
            EventDispatcher?.EmitEvent(new BuffChangedEvent(this, buffOrDebuff, true));
        }

        //Removes a specific Modifier from this unit.
        public void RemoveModifier(IStatsModifier buffOrDebuff)
        {
            _cachedModifiedStats = null;
            // Removes every occurrence by reference, so a modifier added twice is fully gone after
            // one call.
            StatModifiers.RemoveAll(a => a == buffOrDebuff);
            DamageSystem.UnitStats = UnitStats;
            EventDispatcher?.EmitEvent(new BuffChangedEvent(this, buffOrDebuff, false));
        }

        public IStats UnitStats
        {
            get
            {
                // Rebuilt only when null; each setter in this class that changes stats resets it.
                if (_cachedModifiedStats == null)
                {
                    if (_baseStats == null)
                    {
                        _baseStats = Stats.Zero ();
                    }
                    // Folds StatModifiers in list order starting from the base stats, each Affect
                    // receiving the previous result, so modifier order can change the outcome.
                    _cachedModifiedStats = StatModifiers.Aggregate((IStats)_baseStats, (IStats stats, IStatsModifier modifier) => modifier.Affect(stats));
                }
                return _cachedModifiedStats;
            }
        }

        /// <summary>
        /// Getter & Setter for the base stats of the unit.
        /// To get the modified stats of the unit, use the unit.UnitStats.
        /// </summary>
        /// <value>The base stats of the unit.</value>
        public Stats BaseStats
        {
            get
            {
                if (_baseStats == null)
                {
                    _baseStats = Stats.Zero();
                }
                return _baseStats;
            }

            set
            {
                // Clearing the cache makes UnitStats recompute; DamageSystem.UnitStats is
                // reassigned only in AddModifier and RemoveModifier, not here.
                _baseStats = value;
                _cachedModifiedStats = null;
            }
        }

        /// <summary>
        /// Gets and sets the movement range of the unit.
        /// </summary>
        /// <value>The movement range.</value>
        public override int MovementRange
        {
            // Reads modified movement while the setter writes base movement: with a modifier that
            // adds 1, setting 3 reads back 4.
            get { return UnitStats.Movement; }
            set { BaseStats.Movement = value; _cachedModifiedStats = null; }
        }

        public int Power
        {
            // Write-only; setting both DamageMin and DamageMax to the value gives fixed base
            // damage.
            set
            {
                BaseStats.DamageMin = value;
                BaseStats.DamageMax = value;
                _cachedModifiedStats = null;
            }
        } 

        /// <summary>
        /// Read from DamageSystem rather than from the stats, so it reflects damage already taken.
        /// </summary>
        public int HP => DamageSystem.HP();

        public List<IActiveAbility> Abilities { get; set; }
        public List<IPassiveAbility> PassiveAbilities { get; set; }
        /// <summary>
        /// Those entries of Abilities that implement INonCastable.
        /// </summary>
        public IEnumerable<INonCastable> NonCastableAbilities => Abilities.OfType<INonCastable>();

        /// <summary>
        /// Triggered by the overrides below after the base class hook has run; OnHit is triggered
        /// from TakeDamage with the attacker rather than this unit.
        /// </summary>
        public EventHandler<BaseUnit> OnBeforeMoveEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnAfterMoveEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnDeathEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnAddToBoardEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnRemoveFromBoardEventHandler = new EventHandler<BaseUnit>();
        public EventHandler<BaseUnit> OnHitEventHandler = new EventHandler<BaseUnit>();

        public override void OnAddToBoard()
        {
            base.OnAddToBoard();
            OnAddToBoardEventHandler.Trigger(this);
        }

        public override void OnRemoveFromBoard()
        {
            base.OnRemoveFromBoard();
            OnRemoveFromBoardEventHandler.Trigger(this);
        }

        public override void OnBeforeMove()
        {
            base.OnBeforeMove();
            OnBeforeMoveEventHandler.Trigger(this);
        }

        public override void OnAfterMove()
        {
            base.OnAfterMove();
            OnAfterMoveEventHandler.Trigger(this);
        }

        /// <summary>
        /// OnHit is triggered before the death check, so hit handlers run even on a killing blow,
        /// and receive null when no attacker is given.
        /// </summary>
        public void TakeDamage(int damage, BaseUnit attacker = null)
        {
            this.DamageSystem.DealDamage(damage);

            OnHitEventHandler.Trigger(attacker);

            if (DamageSystem.IsDead())
            {
                Die();
            }
        }

        private void DispatchAttackEvent(BaseUnit defender, int totalDamage, DamageType type, IEnumerable<DamagePart> bonuses, DamageSystem damageSystem = null, IEnumerable<DamageMultiplier> postMultipliers = null)
        {
            // Does nothing at all, including not invoking OnUnitAttacked, when EventDispatcher is
            // null.
            if(this.EventDispatcher != null)
            {
                damageSystem = damageSystem ?? this.DamageSystem;
                // Called after TakeDamage, and DealDamageTo skips already dead defenders, so this
                // reports whether this attack was lethal.
                var isDead = defender.DamageSystem.IsDead();

                var unitAttackedEvent = new UnitAttackedEvent(this, defender, totalDamage, type, isDead);
                unitAttackedEvent.DamageParts = new List<DamagePart>(bonuses.Concat(damageSystem.DamageParts));
                // Merges parts by type and sums their amounts: two parts of one type with 2 and 3
                // become one part of 5.
                unitAttackedEvent.DamageParts = unitAttackedEvent.DamageParts.GroupBy(part => part.Type, (damagetype, damages) => new DamagePart(damagetype, damages.Select(dmg => dmg.Amount).Sum())).ToList();
                unitAttackedEvent.PostMultipliers = postMultipliers;
                EventDispatcher.EmitEvent(unitAttackedEvent);
                OnUnitAttacked?.Invoke(unitAttackedEvent);

            }
        }

        /// <summary>
        /// Parameter order differs from Attack: preMultiplier comes before modifier here. A
        /// non-null modifier computes this attack from the DamageSystem returned by
        /// WithModifiedStats instead of the unit's own.
        /// </summary>
        public IEnumerable<DamagePart> MagicalAttack(BaseUnit defender, double damageBonus = 0.0d, double preMultiplier = 1.0d, Func<IStats, IStats> modifier = null)
        {
            var stats = (modifier == null) ? DamageSystem : DamageSystem.WithModifiedStats(modifier);
            int damage = stats.MagicalDamageAgainst(defender.DamageSystem);
            return DealDamageTo(defender, damage, damageBonus, DamageType.Magical, stats, preMultiplier);
        }

        public IEnumerable<DamagePart> Attack(BaseUnit defender, double damageBonus = 0.0d, Func<IStats, IStats> modifier = null, double preMultiplier = 1.0d)
        {
            var stats = (modifier == null) ? DamageSystem : DamageSystem.WithModifiedStats(modifier);
            int damage = stats.PhysicalDamageAgainst(defender.DamageSystem);            
            // preMultiplier is passed on as DealDamageTo's postMultiplier, the starting value for
            // ComputeMultipliers.
            return DealDamageTo(defender, damage, damageBonus, DamageType.Physical, stats , preMultiplier);
        }

        /// <summary>
        /// Evaluates each modifier against the given damage and tiles and keeps its multiplier
        /// unless its Type is in IgnoreBonuses; a null IgnoreBonuses keeps all of them.
        /// </summary>
        private void AddDamageMultipliersToList(ITile attackerTile, BaseUnit defender, int damage, ref List<DamageMultiplier> multipliers, List<IDamagePostMultiplier> modifiers, DamageType type, List<DamagePartType> IgnoreBonuses)
        {           
            for (int i = 0; i < modifiers.Count; ++i)
            {
                var mult = modifiers[i].GetDamageMultiplier(damage, this, attackerTile, defender, defender.CurrentTile, type);
                if (IgnoreBonuses == null || !IgnoreBonuses.Contains(mult.Type))
                {
                    multipliers.Add(mult);
                }
            }
        }

        /// <summary>
        /// Rewrites the Decimate part of damageSystem.DamageParts in place and shifts damage by the
        /// difference, truncating. For example, Decimate 10 with BonusesMultiplier 1.5 becomes 15,
        /// so damage 40 becomes 45.
        /// </summary>
        private static int ScaleDecimateByBonusMultiplier(DamageSystem damageSystem, int damage)
        {
            var unscaledDecimate = damageSystem.DamageParts.Find(part => part.Type == DamagePartType.Decimate);
            damageSystem.DamageParts.Remove(unscaledDecimate);
            var scaledDecimate = new DamagePart(DamagePartType.Decimate, (int)(unscaledDecimate.Amount * damageSystem.UnitStats.BonusesMultiplier));
            damageSystem.DamageParts.Add(scaledDecimate);
            damage -= unscaledDecimate.Amount;
            damage += scaledDecimate.Amount;
            return damage;
        }

        private IEnumerable<DamagePart> DealDamageTo(BaseUnit defender, int damage, double damageBonus, DamageType type, DamageSystem damageSystem = null, double postMultiplier = 1.0d)
        {
            // A dead defender gets no damage and no event, and the caller receives no parts.
            if (!defender.DamageSystem.IsDead())
            {
                // Decimate rescaling runs before ComputeMultipliers so the modifiers see, and the
                // product scales, the rescaled damage.
                damage = ScaleDecimateByBonusMultiplier(damageSystem, damage);

                List<DamageMultiplier> multipliers = null;
                // Returns the initial multiplier times every kept multiplier; the out list is kept
                // for the Lock and Weakness parts and the event.
                postMultiplier = ComputeMultipliers(damageSystem, defender, CurrentTile, damage, postMultiplier, out multipliers, type);  //postMultiplier should not be uses after this (it is adjusted too)
                damage = (int)(damage * postMultiplier);
                // Scales the damage system's own parts so they stay consistent with the multiplied
                // damage.
                damageSystem.ScaleParts(postMultiplier);
                var defenderTile = defender.CurrentTile;
                // Tile bonuses come from the attacker's current tile; when this unit has no board,
                // the defender's board is used.
                IEnumerable<DamagePart> damageparts = CurrentTile.DamageParts(board ?? defender.board, defenderTile, damage, type, damageBonus);
                // Additive modifiers of both units see the already multiplied damage; zero-amount
                // parts are dropped.
                damageparts = damageparts.Concat(AdditiveBonusModifiers.Concat(defender.AdditiveBonusModifiers).Select(mod => mod.GetDamagePart(damage, this, CurrentTile, defender, defenderTile, type)).Where(part => part.Amount != 0));

                // Height parts are dropped if either side ignores height bonuses.
                if (damageSystem.UnitStats.IgnoreHeightBonus || defender.DamageSystem.UnitStats.IgnoreHeightBonus)
                {
                    damageparts = damageparts.Where((dp) => dp.Type != DamagePartType.Height).ToList();
                }
                if (damageSystem.UnitStats.IgnoreBonuses !=null)
                {
                    damageparts = damageparts.Where(part => !damageSystem.UnitStats.IgnoreBonuses.Contains(part.Type));
                }
                // Positive parts are multiplied and non-positive ones divided by
                // BonusesMultiplier, truncating toward zero. With 2, +4 becomes +8 and -4 becomes
                // -2, so the multiplier raises bonuses and shrinks penalties.
                damageparts = damageparts.Select(part => new DamagePart(part.Type, (part.Amount <= 0)?(int)(part.Amount/damageSystem.UnitStats.BonusesMultiplier):(int)(part.Amount * damageSystem.UnitStats.BonusesMultiplier))).ToList();
                // The damage system's parts are already inside damage, so only the added bonus
                // parts are summed on top.
                int totalDamage = damage + damageparts.Sum(x => x.Amount);
                // HP is read before TakeDamage so the Capped part holds the damage actually
                // absorbed: a total of 12 against 7 HP gives Capped 7.
                int defenderHP = defender.HP;
                defender.TakeDamage(totalDamage, this);
                int realDamage = Math.Min(totalDamage, defenderHP);
                // Lock and Weakness parts report how much of the multiplied damage each such
                // multiplier contributed.
                damageparts = damageparts.Concat(new[]
                {
                        new DamagePart(DamagePartType.Capped, realDamage),
                        CreateDamagePartFromMultiplier(multipliers, DamagePartType.Lock, damage),
                        CreateDamagePartFromMultiplier(multipliers, DamagePartType.Weakness, damage),
                });
                // The event gets the uncapped total; the Capped part carries the absorbed amount.
                DispatchAttackEvent(defender, totalDamage, type, damageparts, damageSystem, multipliers);                     
                // The result mixes scaled bonuses, the appended summary parts and the damage
                // system's own parts, so the sum of all parts is not the damage dealt.
                return damageparts.Concat(damageSystem.DamageParts);
            }
            else
            {
                return Enumerable.Empty<DamagePart>();
            }
        }

        /// <summary>
        /// Adds tile and additive bonus parts to Min and Max separately, using the same
        /// sign-dependent BonusesMultiplier scaling as DealDamageTo. It changes the given
        /// prediction and returns it, and its part lists hold the damage system's parts followed by
        /// the bonus parts.
        /// </summary>
        public DamagePrediction TerrainDamagePrediction(DamagePrediction prediction, BaseUnit defender, ITile attackerTile, ITile defenderTile, double damageBonus, DamageType type, DamageSystem damageSystem)
        {
            IEnumerable<DamagePart> minparts = attackerTile.DamageParts(board ?? defender.board, defenderTile ?? defender.CurrentTile, prediction.Min, type, damageBonus);
            IEnumerable<DamagePart> maxparts = attackerTile.DamageParts(board ?? defender.board, defenderTile ?? defender.CurrentTile, prediction.Max, type, damageBonus);

            minparts = minparts.Concat(AdditiveBonusModifiers.Concat(defender.AdditiveBonusModifiers).Select(mod => mod.GetDamagePart(prediction.Min, this, attackerTile, defender, defenderTile, type)).Where(part => part.Amount != 0));
            maxparts = maxparts.Concat(AdditiveBonusModifiers.Concat(defender.AdditiveBonusModifiers).Select(mod => mod.GetDamagePart(prediction.Max, this, attackerTile, defender, defenderTile, type)).Where(part => part.Amount != 0));
            minparts = minparts.Select(part => new DamagePart(part.Type, (part.Amount <= 0) ? (int)(part.Amount / damageSystem.UnitStats.BonusesMultiplier) : (int)(part.Amount * damageSystem.UnitStats.BonusesMultiplier))).ToList();
            maxparts = maxparts.Select(part => new DamagePart(part.Type, (part.Amount <= 0) ? (int)(part.Amount / damageSystem.UnitStats.BonusesMultiplier) : (int)(part.Amount * damageSystem.UnitStats.BonusesMultiplier))).ToList();

            int addMin = minparts.Select(part => part.Amount).Sum();
            int addMax = maxparts.Select(part => part.Amount).Sum();

            prediction.Min += addMin;
            prediction.Max += addMax;
            prediction.MinDamageParts = damageSystem.DamageParts.Concat(minparts).ToList();
            prediction.MaxDamageParts = damageSystem.DamageParts.Concat(maxparts).ToList();

            return prediction;
        }



        /// <summary>
        /// Same Decimate rescaling as ScaleDecimateByBonusMultiplier, shifting both Min and Max and
        /// rewriting damageSystem.DamageParts in place.
        /// </summary>
        private static void ScaleDecimatePrediction(DamageSystem damageSystem, DamagePrediction prediction)
        {
            var oldPredictionDecimate = damageSystem.DamageParts.Find(part => part.Type == DamagePartType.Decimate);
            damageSystem.DamageParts.Remove(oldPredictionDecimate);
            var newPredictionDecimate = new DamagePart(DamagePartType.Decimate, (int)(oldPredictionDecimate.Amount * damageSystem.UnitStats.BonusesMultiplier));
            damageSystem.DamageParts.Add(newPredictionDecimate);
            prediction.Min -= oldPredictionDecimate.Amount;
            prediction.Max -= oldPredictionDecimate.Amount;
            prediction.Min += newPredictionDecimate.Amount;
            prediction.Max += newPredictionDecimate.Amount;
        }

        /// <summary>
        /// Follows Attack up to the point of dealing damage: multipliers are evaluated once at the
        /// prediction's expected value, then Min and Max are floored after scaling.
        /// </summary>
        public DamagePrediction PhysicalDamagePrediction(BaseUnit defender, ITile attackerTile, ITile defenderTile = null, double damageBonus = 0.0d, Func<IStats, IStats> modifier = null, double preMultiplier = 1.0d)
        {
            DamageSystem stats = (modifier == null) ? DamageSystem : DamageSystem.WithModifiedStats(modifier);
            DamagePrediction prediction = stats.PhysicalDamagePrediction(defender.DamageSystem);
            ScaleDecimatePrediction(stats, prediction);
            List<DamageMultiplier> multipliers = null;

            preMultiplier = ComputeMultipliers(stats, defender, attackerTile, prediction.ExpectedValue(), preMultiplier, out multipliers, DamageType.Physical); //preMultiplier should not be uses after this (it is adjusted too)

            prediction.Max = (int)Math.Floor(prediction.Max * preMultiplier);
            prediction.Min = (int)Math.Floor(prediction.Min * preMultiplier);
            // AvgCrit is scaled too, but truncated rather than floored.
            prediction.AvgCrit = (int)(prediction.AvgCrit * preMultiplier);
            return TerrainDamagePrediction(prediction, defender, attackerTile, defenderTile ??defender.CurrentTile, damageBonus, DamageType.Physical, stats);
        }

        /// <summary>
        /// Collects the attacker's modifiers before the defender's, both filtered by the attacker's
        /// IgnoreBonuses. Starting at 1.0 with multipliers 1.5 and 0.8 gives 1.2.
        /// </summary>
        private double ComputeMultipliers(DamageSystem damageSystem, BaseUnit defender, ITile attackerTile, int damage, double initialMultiplier, out List<DamageMultiplier> multipliers, DamageType type)
        {
            double postMultiplier = initialMultiplier;
            multipliers = new List<DamageMultiplier>();

            AddDamageMultipliersToList(attackerTile, defender, damage, ref multipliers, MultiplicativeBonusModifiers, type, damageSystem.UnitStats.IgnoreBonuses);
            AddDamageMultipliersToList(attackerTile, defender, damage, ref multipliers, defender.MultiplicativeBonusModifiers, type, damageSystem.UnitStats.IgnoreBonuses);

            for (int i = 0; i < multipliers.Count; ++i)
            {
                postMultiplier *= multipliers[i].Multiplier;
            }
            return postMultiplier;
        }

        /// <summary>
        /// Like PhysicalDamagePrediction but always from the unit's own DamageSystem, with no stat
        /// modifier parameter and AvgCrit left unscaled.
        /// </summary>
        public DamagePrediction MagicalDamagePrediction(BaseUnit defender, ITile attackerTile, ITile defenderTile = null, double damageBonus = 0.0d, double preMultiplier = 1.0d)
        {
            DamagePrediction prediction = DamageSystem.MagicalDamagePrediction(defender.DamageSystem);
            ScaleDecimatePrediction(DamageSystem, prediction);
            List<DamageMultiplier> multipliers = null;

            preMultiplier = ComputeMultipliers(DamageSystem, defender, attackerTile, prediction.ExpectedValue(), preMultiplier, out multipliers, DamageType.Magical);

            prediction.Max = (int)Math.Floor(prediction.Max * preMultiplier);
            prediction.Min = (int)Math.Floor(prediction.Min * preMultiplier);
            var finalPrediction = TerrainDamagePrediction(prediction, defender, attackerTile, defenderTile ?? defender.CurrentTile, damageBonus, DamageType.Magical, DamageSystem);
            return finalPrediction;
        }

        /// <summary>
        /// Death handlers run while the unit is still on the board; it is then removed from the
        /// board and, if it has an owner, from that owner.
        /// </summary>
        private void Die()
        {
            OnDeathEventHandler.Trigger(this);
            RemoveFromBoard(board);
            if(Owner != null)
            {
                Owner.RemoveUnit(this);
            }
        }

        /// <summary>
        /// Takes the first multiplier of the given type and returns the extra damage it added:
        /// damage 30 under a 1.5 multiplier gives 30 / 1.5 * 0.5 = 10. A multiplier of 1 or less
        /// yields a zero-amount Base part instead.
        /// </summary>
        private DamagePart CreateDamagePartFromMultiplier(List<DamageMultiplier> multipliers, DamagePartType damagePartType, int damage)
        {
            var multiplier = multipliers.FirstOrDefault(x => x.Type == damagePartType).Multiplier - 1;
            if (multiplier > 0)
            {
                int damagePart = (int)(damage / (multiplier + 1) * multiplier);
                return new DamagePart(damagePartType, damagePart);
            }
            return new DamagePart(DamagePartType.Base, 0);
        }
    }
}
