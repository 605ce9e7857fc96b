/*
 * Performs the owner's regular attack with a temporary bonus-multiplier buff. It only targets
 * SimpleRanged units whose remaining stack is below a fraction of the owner's. Targeting, threat
 * zone and the attack action all come from the first AttackAbility on the unit. The buff is added,
 * the attack runs and the buff is removed within one sequence. Predictions apply the buff inside
 * the prediction callback instead of adding it to the unit.
 */
using System.Collections.Generic;
using System.Linq;

using BattleLogic.StatsModifiers;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Actions;

namespace BattleLogic.Abilities
{
	public class MonsterSlayerAbility : SingleUseAbility
	{
		static string BuffName = "MonsterSlayerBuff";

		public double Multiplier;
		public double StackThreshold;

		AttackAbility AttackAbility;
		HeroBattleState BattleState;

		public MonsterSlayerAbility(SimpleRanged unit, HeroBattleState battleState, double multiplier, double stackTreshold) : base(unit)
		{
			Multiplier = multiplier;
			StackThreshold = stackTreshold;
			BattleState = battleState;

			// The attack ability is looked up only once, here. The unit's AttackAbility must
			// already be in Abilities when this is constructed, or the field stays null.
			AttackAbility = unit.Abilities.FirstOrDefault(ability => ability is AttackAbility) as AttackAbility;
		}

		public SimpleRanged RangedUnit{
			get{
				return (Owner as SimpleRanged);
			}
		}
		
		public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
		{
			return AttackAbility.ZoneOfTerror(tile, board);
		}
		
		public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
		{
			foreach (var target in AttackAbility.ValidCastTiles(tile, board))
			{
				var unit = target as SimpleRanged;
				// For example, StackThreshold 0.5 with the owner at 20 units left admits targets
				// with fewer than 10 units. Targets that are not SimpleRanged are skipped.
				if (unit != null && unit.DamageSystem.UnitsLeft < StackThreshold * RangedUnit.DamageSystem.UnitsLeft)
				{
					yield return target;
				}
			}
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
		{
			var dict = new Dictionary<BaseUnit, DamagePrediction>();
			foreach (var target in ValidCastTiles (tile, board))
			{
				var unit = target as BaseUnit;
				dict.Add (unit, DamagePrediction(tile, unit, board));
			}
			return dict;
		}

		public DamagePrediction DamagePrediction(ITile tile, BaseUnit enemy, Board board)
		{
			var buff = new MultiplyBonusesMultiplierBuff(BuffName, Multiplier);
			var action = AttackAbility.BuildActionTo(tile, new ITile[]{enemy.CurrentTile}, board) as AttackAction;
			return action.MyDamagePrediction(tile, stats => buff.Affect(stats));
		}

		public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
		{
			return ValidCastTiles (tile, board).OfType<TileObject> ()
				.Select (t => BuildActionTo (tile, new ITile[] { t.CurrentTile }, board));

		}

		public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
		{

			var buff = new MultiplyBonusesMultiplierBuff(BuffName, Multiplier);
			var actions = new List<TileObjectAction>();
			// The buff is added with 0 expiry turns and removed explicitly after the attack, so it
			// only wraps the attack between them.
			actions.Add(new AddStatsBuffAction(Owner, Owner, buff, BattleState, 0, false));
			actions.Add(AttackAbility.BuildActionTo(from, to, board));
			actions.Add(new RemoveBuffAction(Owner, Owner, buff));

			var seq = new SequenceAction(actions, Owner);
			var abAction = new AbilityAction(Owner, to.First(), this, seq);
			return abAction;
		}

		public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
		{
			if (Owner.EventDispatcher != null)
			{
				var seq = Owner.EventDispatcher.StopBatching();
				var abilityEvent = new MonsterSlayerEvent(Owner, seq);
				Owner.EventDispatcher.EmitEvent(abilityEvent);
				return abilityEvent;
			}
			else
			{
				return null;	
			}
		}
	}
}
