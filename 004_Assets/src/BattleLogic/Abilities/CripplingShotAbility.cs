/*
 * Implements a single-use shot that deals physical damage with crits disabled, then applies a
 * movement-override debuff to the target for BuffExpireTurns. Targets come from an AttackBFS
 * bounded by the unit's Range and are filtered to tiles the owner can attack. Damage predictions
 * build the same action and read the first inner step, so the prediction uses the same multiplier
 * as the real cast. EmitEvent closes the owner's event batch and emits a CripplingShotEvent.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.StatsModifiers;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
public class CripplingShotAbility : SingleUseAbility
{
	public double BaseDamageMultiplier;
	public int BuffExpireTurns;
	private HeroBattleState TurnSystem;
	/// <summary>
	/// Every instance uses this one debuff name.
	/// </summary>
	private static string DebuffName = "CrippledDebuff";

	private BFS attackStrategy;
	private SimpleRanged RangedUnit;

	public CripplingShotAbility (SimpleRanged unit, HeroBattleState state, double baseDamageMultiplier, int buffExpireTurns) : base (unit)
	{
			BaseDamageMultiplier = baseDamageMultiplier;
			BuffExpireTurns = buffExpireTurns;
			TurnSystem = state;
			attackStrategy = new AttackBFS (unit);
			RangedUnit = unit;
	}

    public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
    {
        if (Owner.EventDispatcher != null)
        {
            var summedEvent = Owner.EventDispatcher.StopBatching();
            var crippledEvent = new CripplingShotEvent(Owner, summedEvent);
            Owner.EventDispatcher.EmitEvent(crippledEvent);
            return crippledEvent;
        }
        else
        {
            return null;
        }
    }
		public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
		{
			// A new debuff is created on each build, so no two casts share a debuff instance.
			var debuff = new MovementOverrideDebuff(DebuffName, 1);
		    var enemy = to.First().GetContent(board) as BaseUnit;
            // Attack first, debuff second; AllMinDamagePredictionsOn depends on the attack being
            // at index 0.
            var actionsToPerform = new List<TileObjectAction> { new NoCritsPhysicalAttackAction(Owner, enemy, 0, BaseDamageMultiplier), new AddStatsBuffAction(Owner, enemy, debuff, TurnSystem, BuffExpireTurns, false) };
			var meleeAttackAction = new SequenceAction(actionsToPerform, Owner);
			// The wrapper records this ability and the first target tile around the sequence.
			var abilityAction = new AbilityAction(Owner, to.First(), this, meleeAttackAction);
			return abilityAction;
		}

	public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
	{
		// One action per TileObject occupant; targets of other types are skipped.
		return ValidCastTiles(tile, board).OfType<TileObject>().Select(t => BuildActionTo(tile, Enumerable.Repeat(t.CurrentTile, 1), board));
	}

	public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
	{
		// Uses the fixed RangedUnit.Range, not a per-tile range.
		var attackableTiles = attackStrategy.Start(tile, RangedUnit.Range, board).AttackableBy(Owner, board);
		return attackableTiles.Select(atile => atile.GetContent(board));
	}

	public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
	{
		return attackStrategy.Start(tile, RangedUnit.Range, board);
	}

	public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
	{
		var dict = new Dictionary<BaseUnit, DamagePrediction>();
		foreach (var target in this.ValidCastTiles(tile, board))
		{
			var enemy = target as BaseUnit;
			var action = BuildActionTo(tile, Enumerable.Repeat(enemy.CurrentTile, 1), board) as AbilityAction;
			// Casts the first inner action back to its attack type, so reordering actionsToPerform
			// in BuildActionTo would make this null.
			var meleeAction = action.Action.Actions[0] as NoCritsPhysicalAttackAction;
			dict.Add(enemy, meleeAction.MyDamagePrediction(tile, null));
		}
		return dict;
	}

}
}
