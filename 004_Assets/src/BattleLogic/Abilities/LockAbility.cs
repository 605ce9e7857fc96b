/*
 * Locks a caster and an adjacent enemy together for a number of turns. The target gets a damage
 * modifier, both units get relocation buffs, and both get a movement override of 0. When
 * AttackMultiplier is positive, the caster also gets a damage modifier and makes an immediate
 * attack without crits. Targets come from an attack BFS of range 1, limited to units of other
 * owners whose class is not Environment. The battle state passed in is kept for the buff actions
 * and so EmitEvent can look up the target on the board.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Actions;
using BattleLogic.StatsModifiers;

namespace BattleLogic.Abilities
{
	public class LockAbility : SingleUseAbility
	{
		/// <summary>
		/// The movement override buff is created under this name, and the same buff object is given
		/// to both units.
		/// </summary>
		const string DebuffName = "LockDebuff";

		public double DamageMultiplier;
		public double AttackMultiplier;
		public int BuffExpireTurns;

		private BFS _attackStrategy;
		HeroBattleState _turnSystem;

		public LockAbility(SimpleRanged unit, HeroBattleState state, double damageMultiplier, double attackMultiplier, int buffExpireTurns) : base(unit)
		{
			DamageMultiplier = damageMultiplier;
			AttackMultiplier = attackMultiplier;
			BuffExpireTurns = buffExpireTurns;

			_attackStrategy = new AttackBFS(unit);
			_turnSystem = state;
		}

		public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
		{
			if (Owner.EventDispatcher != null)
			{
				var seq = Owner.EventDispatcher.StopBatching();
				// The target is resolved from the action's target tile on the stored battle
				// state's board, since EmitEvent receives no board.
				var target = abilityAction.Target.GetContent(_turnSystem.Board) as BaseUnit;
				var abilityEvent = new LockEvent(Owner, target, seq);
				Owner.EventDispatcher.EmitEvent(abilityEvent);
				return abilityEvent;
			}
			else
			{
				return null;	
			}
		}
		public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> to, Board board)
		{
			var caster = Owner as SimpleRanged;
			var target = to.First().GetContent(board) as SimpleRanged;

			var damageMultiplier = new LockDamageModifier(target, DamageMultiplier);
			var movementDebuff = new MovementOverrideDebuff(DebuffName, 0);
			var actions = new List<TileObjectAction>();
			actions.Add(new AddDamageBuffAction(caster, target, damageMultiplier, _turnSystem, BuffExpireTurns, false));
			actions.Add(new AddRelocationBuffAction(caster, target, false, _turnSystem, BuffExpireTurns, false));
			actions.Add(new AddRelocationBuffAction(target, caster, false, _turnSystem, BuffExpireTurns, true));
			actions.Add(new AddStatsBuffAction(caster, target, movementDebuff, _turnSystem, BuffExpireTurns, false));
			actions.Add(new AddStatsBuffAction(target, caster, movementDebuff, _turnSystem, BuffExpireTurns, true));

			
			// With AttackMultiplier at 0 or below, the lock applies only the buffs and no attack
			// is queued.
			if (AttackMultiplier > 0){
				var attackerDamageMultiplier = new LockDamageModifier(target, AttackMultiplier);
				actions.Add(new AddDamageBuffAction(target, caster, attackerDamageMultiplier, _turnSystem, BuffExpireTurns, true));
				if (caster.HasMagicalAttack()){
					actions.Add(new NoCritsMagicalAttackAction(caster, target, 0, 1));	
				}
				else{
					actions.Add(new NoCritsPhysicalAttackAction(caster, target, 0, 1));	
				}
			}
			
			// The sequence keeps the listed order, with every buff before the attack.
			var seq = new SequenceAction(actions, Owner);
			var abAction = new AbilityAction(Owner, to.First(), this, seq);
			return abAction;
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn (ITile tile, Board board)
		{
			return ValidCastTiles(tile, board).OfType<TileObject> ()
				.Select (t => BuildActionTo (tile, new ITile[] { t.CurrentTile }, board));
		}

		public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
		{
			var reachableTiles = _attackStrategy.Start(tile, 1, board, null, null).Select(t => t.GetContent(board));
			foreach (var target in reachableTiles)
			{
				var unit = target as BaseUnit;
				if (unit != null && unit.Owner != Owner.Owner && unit.DamageSystem.Class != UnitClass.Environment)
				{
					yield return target;
				}
			}
		}

		public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
		{
			// The threat zone has the same range-1 BFS reach as casting.
			return _attackStrategy.Start(tile, 1, board, null, null);
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{
			var dict = new Dictionary<BaseUnit, DamagePrediction> ();
			foreach (var target in ValidCastTiles (tile, board)) {
				var caster = Owner.CurrentTile.GetContent(board) as SimpleRanged;
				var unit = target as SimpleRanged;
				// For example, DamageMultiplier 1.5 and AttackMultiplier 2 give a factor of 3.0;
				// with AttackMultiplier 0 the factor falls back to 1.5.
				var multFactor = DamageMultiplier * (AttackMultiplier > 0 ? AttackMultiplier : 1);
				if (caster.HasMagicalAttack()){
					dict.Add(unit, Owner.MagicalDamagePrediction(unit, caster.CurrentTile, unit.CurrentTile, 0, multFactor));
				}
				else{
					dict.Add(unit, Owner.PhysicalDamagePrediction(unit, caster.CurrentTile, unit.CurrentTile, 0, null, multFactor));
				}
			}
			return dict;
		}
	}
}
