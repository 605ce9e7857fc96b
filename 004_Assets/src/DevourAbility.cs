/*
 * A single-use ability that makes a physical attack scaled by Multiplier on one enemy, then heals
 * the attacker through HealAfterAttackAction. Targets and zone come from the owner's
 * AttackAbility, narrowed to enemy units that are not of the environment class. Each valid target
 * yields its own AbilityAction. EmitEvent wraps the events batched while that action ran into a
 * DevourEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Abilities;

public class DevourAbility : SingleUseAbility
{
    public double Multiplier;
    AttackAbility _attackAbility;

    public DevourAbility (BaseUnit unit, double multiplier) : base (unit) 
    {
        Multiplier = multiplier;
        // The owner's first AttackAbility is looked up only once, here, so it must already be in
        // the owner's Abilities. Targeting and ZoneOfTerror both depend on it.
        _attackAbility = unit.Abilities.FirstOrDefault (ability => ability is AttackAbility) as AttackAbility;
    }

    public override IGameStateEvent EmitEvent (AbilityAction abilityAction) {   
        if (Owner.EventDispatcher != null) {
            SequenceEvent batch = Owner.EventDispatcher.StopBatching ();
            DevourEvent abilityEvent = new DevourEvent (Owner, batch);
            Owner.EventDispatcher.EmitEvent (abilityEvent);   
            return abilityEvent;
        }
        return null;
    }

    public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> to, Board board) {
        List<TileObjectAction> actions = new List<TileObjectAction>();
        actions.Add(new AttackAction(Owner, to.First().GetContent(board) as BaseUnit, 0, Multiplier));
        // The heal is queued after the attack, so it runs once the attack has resolved.
        actions.Add(new HealAfterAttackAction(Owner));
        SequenceAction sequenceAction = new SequenceAction (actions, Owner);
        AbilityAction theAbilityAction = new AbilityAction (Owner, to.First(), this, sequenceAction);
        return theAbilityAction;
    }

    public override IEnumerable<TileObjectAction> ValidCastsOn (ITile tile, Board board) {
        return ValidCastTiles (tile, board).OfType<TileObject>().Select(t => {
           return BuildActionTo(tile, Enumerable.Repeat<ITile>(t.CurrentTile, 1), board);
        });
    }

    /// <summary>
    /// A lazy iterator: the filter runs again on every enumeration, against the attack ability's
    /// targets at that moment.
    /// </summary>
    public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board) {
        var reachableTiles = this._attackAbility.ValidCastTiles(tile, board);
        foreach (ITargetable target in reachableTiles) {
            BaseUnit unit = target as BaseUnit;
            // Drops empty or non-unit targets, the caster's own side, and environment-class units.
            if (unit != null && unit.Owner != this.Owner.Owner && unit.DamageSystem.Class != UnitClass.Environment) {
                yield return target;
            }
        }
    }

    public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board) {
        return _attackAbility.ZoneOfTerror(tile, board);
    }

    public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board) {
        Dictionary<BaseUnit, DamagePrediction> results = new Dictionary<BaseUnit, DamagePrediction>();
        foreach (ITargetable target in ValidCastTiles(tile, board)) {
            SimpleRanged myUnit = Owner.CurrentTile.GetContent(board) as SimpleRanged;

            SimpleRanged theTargetUnit = target as SimpleRanged;
            // Predicts only the attack part, with a null modifier factory and the same Multiplier
            // as the action.
            results.Add(theTargetUnit, Owner.PhysicalDamagePrediction(theTargetUnit, myUnit.CurrentTile, theTargetUnit.CurrentTile, 0, null, Multiplier));
        }
        return results;
    }
}
