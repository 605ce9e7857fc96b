/*
 * Single-use ability that marks an enemy and then hits it with the owner's normal attack. A cast
 * is a sequence of two damage buffs, one on the attacker with InitialAttackDamageFactor and one on
 * the target with OtherAttacksDamageFactor, both lasting BuffExpireTurns, followed by the attack
 * ability's own action. Targets and threatened tiles come from that attack ability, narrowed to
 * enemy units that are not of the environment class.
 */
using System;
using System.Linq;
using System.Runtime.Remoting;
using UnityEngine;
using System.Collections.Generic;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

public class WeaknessAbility : SingleUseAbility
{
    public double InitialAttackDamageFactor;
    public double OtherAttacksDamageFactor;
    public int BuffExpireTurns;

    HeroBattleState _battleState;
    AttackAbility _attackAbility;

    public WeaknessAbility (BaseUnit unit, HeroBattleState state, double initialAttackDamageFactor, double otherAttacksDamageFactor, int buffExpireTurns) : base (unit)
	{
		InitialAttackDamageFactor = initialAttackDamageFactor;
		OtherAttacksDamageFactor = otherAttacksDamageFactor;
	    this.BuffExpireTurns = buffExpireTurns;
        // The first AttackAbility of the unit, or null when it has none, in which case targeting
        // and casting throw.
        _attackAbility = unit.Abilities.FirstOrDefault(ability => ability is AttackAbility) as AttackAbility;
		_battleState = state;
	}

    public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
    {
        // Closes the dispatcher's batch and wraps its events in a WeaknessEvent; returns null
        // without a dispatcher.
        if (Owner.EventDispatcher != null)
        {
            var events = Owner.EventDispatcher.StopBatching();
            var gameEvent = new WeaknessEvent(Owner, events);
            Owner.EventDispatcher.EmitEvent(gameEvent);
            return gameEvent;
        }
        return null;
    }

    public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> to, Board board)
	{
	    var attacker = Owner;
        var target = to.First().GetContent(board) as BaseUnit;

	    var initialAttackMofier = new WeaknessDamageModifier(target, InitialAttackDamageFactor);
	    var nextAttacksMofier = new WeaknessDamageModifier(target, OtherAttacksDamageFactor);
        List<TileObjectAction> actions = new List<TileObjectAction>();
        // The buffs come before the attack in the sequence, so they are in place when the attack
        // step applies.
        actions.Add(new AddDamageBuffAction(attacker, attacker, initialAttackMofier, _battleState, BuffExpireTurns));
        actions.Add(new AddDamageBuffAction(attacker, target, nextAttacksMofier, _battleState, BuffExpireTurns));
        actions.Add(_attackAbility.BuildActionTo(from, to, board));
        SequenceAction action = new SequenceAction(actions, attacker);
        var abilityAction = new AbilityAction(attacker, to.First(), this, action);
		return abilityAction;
	}

	public override IEnumerable<TileObjectAction> ValidCastsOn (ITile tile, Board board)
	{
		// Each valid target unit becomes a cast aimed at its current tile, built from the tile
		// being evaluated.
		return ValidCastTiles(tile, board).OfType<TileObject>().Select(t => BuildActionTo(tile, Enumerable.Repeat(t.CurrentTile, 1), board));
	}

	public override IEnumerable<ITargetable> ValidCastTiles (ITile tile, Board board)
	{
	    var reachableTiles = _attackAbility.ValidCastTiles(tile, board);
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
        return _attackAbility.ZoneOfTerror(tile, board);
    }

    public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
	{
	    var predictions = new Dictionary<BaseUnit, DamagePrediction>();
	    var reachableTilesInRange = ValidCastTiles(tile, board);
	    foreach (var target in reachableTilesInRange)
	    {
	        var unit = target as BaseUnit;
	        // The forecast is taken from the owner's current tile, not from tile, with no bonus
	        // and InitialAttackDamageFactor passed as preMultiplier.
	        predictions.Add(unit, Owner.PhysicalDamagePrediction(unit, Owner.CurrentTile, unit.CurrentTile, 0, null, InitialAttackDamageFactor));
        }
		return predictions;
	}

    /// <summary>
    /// Predictions of the plain attack ability, without the weakness factor.
    /// </summary>
    public Dictionary<BaseUnit, DamagePrediction> AllStandardMinDamagePredictionsOn(ITile tile, Board board)
    {
        return _attackAbility.AllMinDamagePredictionsOn(tile, board);
    }
}
