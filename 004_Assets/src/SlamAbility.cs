using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Attacks a target and every other occupied tile within RangeAroundTarget of it, then makes the
/// caster attack itself. All hits use DamageFactor. Targeting and zone of threat are delegated to
/// the owner's regular AttackAbility.
/// </summary>
public class SlamAbility : SingleUseAbility {

    public double DamageFactor;
    public int RangeAroundTarget;

    /// <summary>
    /// This is found once in the constructor from the owner's ability list, so the owner's
    /// AttackAbility must already be present then.
    /// </summary>
    private AttackAbility _attackAbility;
    private AttackBFS _attackBFS;

    public SlamAbility(BaseUnit unit, double damageFactor, int rangeAroundTarget) : base(unit) {

        DamageFactor = damageFactor;
        RangeAroundTarget = rangeAroundTarget;
        _attackAbility       = unit.Abilities.FirstOrDefault(ability => ability is AttackAbility) as AttackAbility;
        // The search starts from the struck unit's tile and finds the splash area. The owner is
        // cast to SimpleRanged for it.
        _attackBFS = new AttackBFS(unit as SimpleRanged);

    }

    public override IGameStateEvent EmitEvent(AbilityAction abilityAction) {

        if (Owner.EventDispatcher != null) {

            // Closes the open batch and wraps the attack events it holds in a SlamEvent. Without a
            // dispatcher, null is returned.
            SequenceEvent damageSequence = Owner.EventDispatcher.StopBatching();
            SlamEvent slamEvent = new SlamEvent (Owner, damageSequence);
            Owner.EventDispatcher.EmitEvent (slamEvent);
            return slamEvent;

        }

        return null;

    }

    public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board) {

        BaseUnit attacker = Owner;
        // Only the first tile is used, and it is assumed to hold a unit.
        BaseUnit defender = to.First().GetContent(board) as BaseUnit;
        List<TileObjectAction> sequence = new List<TileObjectAction>();

        // The hits run in order: the main target first, then the splash victims, then the attacker
        // itself.
        sequence.Add(new AttackAction(attacker, defender, 0, DamageFactor));

        foreach (ITile targetTile in GetAdjacentAttackableTiles(defender.CurrentTile, board)) {
            
            BaseUnit adjacentDefender = targetTile.GetContent(board) as BaseUnit;
            // Splash hits land on any occupied tile except the owner's, so allied units are hit as
            // well.
            sequence.Add(new AttackAction(attacker, adjacentDefender, 0, DamageFactor));

        }

        // The attacker strikes itself with the same factor as the price of the slam.
        sequence.Add(new AttackAction(attacker, attacker, 0, DamageFactor));

        SequenceAction damageSequence = new SequenceAction(sequence, attacker);
        AbilityAction action = new AbilityAction(attacker, defender.CurrentTile, this, damageSequence);

        return action;
    }

    public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board) {
        // The from argument passed here is the queried tile. Each target's current tile becomes
        // the single target.
        return ValidCastTiles(tile, board).OfType<TileObject>().Select(t => BuildActionTo(tile, Enumerable.Repeat(t.CurrentTile, 1), board));
    }

    public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board) {
        return _attackAbility.ValidCastTiles(tile, board);
    }

    public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board) {

        return _attackAbility.ZoneOfTerror(tile, board);

    }

    public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board) {

        Dictionary<BaseUnit, DamagePrediction> dictionary = new Dictionary<BaseUnit, DamagePrediction>();
        // This is the unit read from the owner's tile on the given board. It only supplies the
        // tile used in GetDamagePrediction.
        SimpleRanged attacker = Owner.CurrentTile.GetContent(board) as SimpleRanged;

        IEnumerable<ITargetable> targetables = ValidCastTiles(tile, board);

        foreach (ITargetable target in targetables) {

            BaseUnit defender = target as BaseUnit;

            // A unit that appears both as a main target and in another target's splash area keeps
            // only its first prediction.
            if (!dictionary.ContainsKey(defender)) {
                
                dictionary.Add(defender, GetDamagePrediction(attacker, defender));

            }

            IEnumerable<ITargetable> targets = GetAdjacentAttackableTiles(defender.CurrentTile, board).Select(t => t.GetContent(board));

            foreach (ITargetable attackable in targets) {

                defender = attackable as BaseUnit;

                if (!dictionary.ContainsKey(defender)) {

                    dictionary.Add(defender, GetDamagePrediction(attacker, defender));

                }

            }

        }

        // The self-hit is added last. GetAdjacentAttackableTiles excludes the owner, so the splash
        // loop never inserts it.
        dictionary.Add(Owner, GetDamagePrediction(Owner, Owner));

        return dictionary;

    }

    public IEnumerable<ITile> GetAdjacentAttackableTiles(ITile tile, Board board) {

        IEnumerable<ITile> targetTiles = _attackBFS.Start(tile, RangeAroundTarget, board, null,null);
        // Keeps occupied tiles not held by the owner. Occupants of any team are returned.
        return targetTiles.Where(t => t.IsEmpty(board) == false && t.GetContent(board) != Owner);

    }
    private DamagePrediction GetDamagePrediction(BaseUnit attacker, BaseUnit defender) {
        // This always predicts for the owner. The attacker argument affects only the source tile.
        return Owner.PhysicalDamagePrediction(defender, attacker.CurrentTile, defender.CurrentTile, 0, null, DamageFactor);
    }
}
