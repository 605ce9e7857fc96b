/*
 * On apply, rolls the ignition chance. A hit starts chain lightning that spreads wave by wave to
 * adjacent units of other owners; otherwise a single ordinary hit of the base damage type is made.
 * Each wave's events are batched separately, and the batches are emitted together as one
 * ChainLightingEvent. The first target takes lightning damage from the attacker's bonus range,
 * while later targets can inherit the damage actually dealt to the unit they jumped from.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BattleLogic.Units;
using BattleLogic.Actions;

namespace BattleLogic.Abilities
{
	/// <summary>
	/// Pairs a unit queued for a lightning hit with the damage carried to it from the previous hop.
	/// </summary>
	struct UnitDamagePair {
		public BaseUnit Unit;
		public int Damage;
		public UnitDamagePair(BaseUnit unit, int dmg) {
			Unit = unit;
			Damage = dmg;
		}
	}
	
	public class LightningAttackAction : AttackAction
	{
		public double IgnitionChance { get; private set; }
		public bool DamageFalloff { get; private set; }
		public DamageType BaseDamageType { get; private set; }

		public LightningAttackAction(BaseUnit attacker, BaseUnit target, double IgnitionChance, bool DamageFalloff, DamageType baseDamageType) 
			: base(attacker, target, 0, 1)
		{
			this.IgnitionChance = IgnitionChance;
			this.DamageFalloff = DamageFalloff;
			this.BaseDamageType = baseDamageType;
		}

		private bool RollChanceHit(HeroBattleState state, double chance) {
			// Hits when the roll is at or below the chance: a chance of 1 always hits, and 0.3
			// hits about 30% of the time.
			return state.RNG.NextDouble() <= chance;
		}

		private IEnumerable<DamagePart> LightningAttack(BaseUnit target, int damageMin, int damageMax, bool ignoreBonuses, bool ignoreAttackerDamage) {
			return Attacker.MagicalAttack (target, 0, 1, (stats) => new LightningModifier(stats, damageMin, damageMax, 1, target, ignoreBonuses, ignoreAttackerDamage));
		}

		private IEnumerable<DamagePart> NormalAttackApply(HeroBattleState state, BaseUnit target)
		{
			if (this.BaseDamageType == DamageType.Physical)
			{
				return Attacker.Attack(Target, 0, stats => new LightningModifier(stats, 0, 0, 0, target, false, false), 1);
			}
			else if (this.BaseDamageType == DamageType.Magical)
			{
				return Attacker.MagicalAttack(Target, 0, 1, stats => new LightningModifier(stats, 0, 0, 0, target, false, false));
			}
			else
			{
				// Any other base damage type deals no damage parts.
				return Enumerable.Empty<DamagePart>();
			}
		}

		private List<List<IGameStateEvent>> ChainLightingApply(HeroBattleState state) {
				int finalIgnitionDMin = Attacker.UnitStats.LightningHitBonusDamageMin;
				int finalIgnitionDMax = Attacker.UnitStats.LightningHitBonusDamageMax;
				double jumpChance = Attacker.UnitStats.LightningJumpChance;

				var hitSet = new HashSet<BaseUnit>() { Target };
				// The first wave holds only the original target, seeded with the maximum bonus
				// damage.
				var tipQueue = new Queue<UnitDamagePair>(new[] { new UnitDamagePair(Target, finalIgnitionDMax) });
				var nextTipQueue = new Queue<UnitDamagePair>();

				var allEventBatches = new List<List<IGameStateEvent>>();
				
				bool hasNext = true;

				while (hasNext) {
					if (Attacker.EventDispatcher != null) {
						Attacker.EventDispatcher.StartBatching ();
					}

					while (tipQueue.Count() > 0) {
						var unitDamagePair = tipQueue.Dequeue ();
						int maxDamageToDeal = DamageFalloff ? unitDamagePair.Damage : finalIgnitionDMax;
						int minDamageToDeal = finalIgnitionDMin;

						bool ignoreBonuses = false;
						bool ignoreAttackerDamage = false;

						if (unitDamagePair.Unit != Target) { // Should only ignore attacker bonuses for targets other than the original
							// With falloff, a jump target takes exactly the lightning damage dealt
							// to its source, as both min and max. For example, with a bonus range
							// of 5..10, if the first hit deals 8, the neighbours it jumps to take
							// 8..8; if they deal 6, the next wave takes 6..6. Without falloff,
							// every target uses 5..10.
							minDamageToDeal = DamageFalloff ? unitDamagePair.Damage : finalIgnitionDMin;
							maxDamageToDeal = DamageFalloff ? unitDamagePair.Damage : finalIgnitionDMax;
							ignoreAttackerDamage = true;
							ignoreBonuses = true;
						}

						var parts = LightningAttack (unitDamagePair.Unit, minDamageToDeal, maxDamageToDeal, ignoreBonuses, ignoreAttackerDamage);
						// Only the Lightning damage part is read, and it becomes the damage
						// carried by any jump from this unit.
						int actualDamageDealt = parts.FirstOrDefault(part => part.Type == DamagePartType.Lightning).Amount;

						foreach (var tile in unitDamagePair.Unit.CurrentTile.Neighbors())
						{
							var unit = tile.GetContent(state.Board) as BaseUnit;
							if (unit != null
								&& unit.Owner != this.Attacker.Owner 
								&& !hitSet.Contains (unit) && RollChanceHit(state, jumpChance)) {
								nextTipQueue.Enqueue (new UnitDamagePair(unit, actualDamageDealt));
							}
							// Each neighbour is marked as hit whether or not its roll succeeded,
							// so one failed roll keeps it out of every later wave.
							hitSet.Add (unit);
						}
					}

					if (Attacker.EventDispatcher != null) {
						var events = Attacker.EventDispatcher.StopBatching ().Events;
						allEventBatches.Add (events);
					}
					// The drained queue becomes the empty buffer for the next wave. The loop ends
					// once a wave queues no jumps.
					hasNext = nextTipQueue.Count () > 0;
					if (hasNext) {
						var temp = tipQueue;
						tipQueue = nextTipQueue;
						nextTipQueue = temp;
					}
				}
				return allEventBatches;
		}


		public override void Apply (HeroBattleState state)
		{
			if (RollChanceHit(state, IgnitionChance)) {
				var eventBatches = ChainLightingApply (state);
				if (Attacker.EventDispatcher != null) {
					Attacker.EventDispatcher.EmitEvent (new ChainLightingEvent (Attacker, eventBatches));
				}
			} else {
				NormalAttackApply (state, Target);
			}
		}
	
		public override string ToString ()
		{
			return string.Format ("[LightningAttackAction: Attacker={0}, Target={1}]", Attacker, Target);
		}

	}
}
