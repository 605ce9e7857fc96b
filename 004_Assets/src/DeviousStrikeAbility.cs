/*
 * Implements a single-use strike that may only target units that have lost at least MinHPLost HP.
 * Targeting, zone and the strike itself come from the owner's AttackAbility. The strike sits
 * between adding and removing crit-chance and lightning-jump-chance overrides on the owner.
 * Predictions apply those overrides as a stats transform instead of changing the unit. The
 * non-crit variant sets both chances to zero as a baseline. EmitEvent closes the event batch and
 * emits a DeviousStrikeEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.StatsModifiers;
using BattleLogic.Units;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Abilities;

public class DeviousStrikeAbility : SingleUseAbility
{
    /// <summary>
    /// Both temporary buffs share this name.
    /// </summary>
    private const string BuffName = "DeviousStrikeBuff";

    public double CritChanceOverwriteFactor;
    public double LightningJumpChanceOverwriteFactor;
    public int MinHPLost; 
    private HeroBattleState _battleState;
    private AttackAbility _attackAbility;

    public DeviousStrikeAbility(BaseUnit unit, HeroBattleState battleState, double critChanceOverwriteFactor, double lightningJumpChanceOverwriteFactor, int minHPLost) : base(unit)
    {
        this.CritChanceOverwriteFactor = critChanceOverwriteFactor;
        this.LightningJumpChanceOverwriteFactor = lightningJumpChanceOverwriteFactor;
        this.MinHPLost = minHPLost;
        this._battleState = battleState;
        // Precondition: the owner must already hold an AttackAbility when this is constructed. It
        // is looked up once here and used by every targeting and build method below.
        this._attackAbility = unit.Abilities.FirstOrDefault(ability => ability is AttackAbility) as AttackAbility;
    }

    public override IGameStateEvent EmitEvent(AbilityAction abilityAction)
    {
        if (this.Owner.EventDispatcher != null)
        {
            var summedEvent = this.Owner.EventDispatcher.StopBatching();
            var eventInstance = new DeviousStrikeEvent(this.Owner, summedEvent);
            this.Owner.EventDispatcher.EmitEvent(eventInstance);
            return eventInstance;
        }
        else
        {
            return null;
        }
    }

    public override TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
    {
        CritHitChanceBuff critHitChanceBuff = new CritHitChanceBuff(BuffName, CritChanceOverwriteFactor);
        LightningJumpChanceBuff jumpChanceBuff = new LightningJumpChanceBuff(BuffName, LightningJumpChanceOverwriteFactor);
        List<TileObjectAction> actionsToPerform = new List<TileObjectAction>();
        // The buffs target the owner itself with 0 expire turns. They are added before the attack
        // step so it sees the raised chances.
        actionsToPerform.Add(new AddStatsBuffAction(this.Owner, this.Owner, critHitChanceBuff, _battleState, 0, false));
        actionsToPerform.Add(new AddStatsBuffAction(this.Owner, this.Owner, jumpChanceBuff, _battleState, 0, false));
        // BuildActionTo is virtual, so if the found ability is a MagicalAttackAbility, a magical
        // attack is built here.
        actionsToPerform.Add(this._attackAbility.BuildActionTo(from, to, board));
        // Explicit removal after the attack keeps the raised chances from carrying over to later
        // attacks.
        actionsToPerform.Add(new RemoveBuffAction(this.Owner, this.Owner, critHitChanceBuff));
        actionsToPerform.Add(new RemoveBuffAction(this.Owner, this.Owner, jumpChanceBuff));
        SequenceAction sequenceAction = new SequenceAction(actionsToPerform, this.Owner);
        return new AbilityAction(this.Owner, to.First(), this, sequenceAction);
    }

    public override IEnumerable<TileObjectAction> ValidCastsOn(ITile tile, Board board)
    {
        // One action per TileObject target, each aimed at that target's current tile.
        return this.ValidCastTiles(tile, board).OfType<TileObject>().Select(t => this.BuildActionTo(tile, Enumerable.Repeat(t.CurrentTile, 1), board));
    }

    public override IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
    {
        var attackableTiles = _attackAbility.ValidCastTiles(tile, board);
        return attackableTiles.Where((t => {
            BaseUnit baseUnit = t as BaseUnit;
            if (baseUnit == null)
                return false;
            int originalHp = baseUnit.DamageSystem.OriginalHP;
            int currentHp = baseUnit.DamageSystem.HP();
            // Example: with OriginalHP 100 and MinHPLost 20, a unit at 80 qualifies and one at 81
            // does not; non-unit occupants are dropped.
            return currentHp <= originalHp - MinHPLost;
            }));
    }

    public override IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
    {
        return this._attackAbility.ZoneOfTerror(tile, board);
    }

    public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
    {
        Dictionary<BaseUnit, DamagePrediction> dictionary = new Dictionary<BaseUnit, DamagePrediction>();
        // Predictions are computed from the owner's actual tile via source.CurrentTile, even
        // though targets are gathered from the given tile.
        SimpleRanged source = this.Owner.CurrentTile.GetContent(board) as SimpleRanged;
        var critHitChanceBuff = new CritHitChanceBuff(BuffName, CritChanceOverwriteFactor);
        var lightningJumpTileDamageModifier = new LightningJumpChanceBuff(BuffName, LightningJumpChanceOverwriteFactor);
        foreach (var target in this.ValidCastTiles(tile, board))
        {
            // Targets are treated as SimpleRanged for both the key and the prediction.
            var enemy = target as SimpleRanged;
            // Applies the crit override, then the lightning-jump override, to the stats used in
            // the prediction. This mirrors the buffs BuildActionTo adds, without touching the
            // owner's real stats.
            Func<IStats, IStats> statsOp = stats =>
                {
                    var statsWithCrit = critHitChanceBuff.Affect(stats);
                    var statsWithParry = lightningJumpTileDamageModifier.Affect(statsWithCrit);
					return statsWithParry;
                };
            dictionary.Add(enemy, this.Owner.PhysicalDamagePrediction(enemy, source.CurrentTile, enemy.CurrentTile, 0, statsOp,  1));
        }
        return dictionary;
    }

	public Dictionary<BaseUnit, DamagePrediction> AllNonCritMinDamagePredictionsOn(ITile tile, Board board)
	{
		Dictionary<BaseUnit, DamagePrediction> dictionary = new Dictionary<BaseUnit, DamagePrediction>();
		SimpleRanged source = this.Owner.CurrentTile.GetContent(board) as SimpleRanged;
		// Both chances are forced to 0 so the prediction excludes crits and jumps; otherwise it
		// matches AllMinDamagePredictionsOn.
		var critHitChanceBuff = new CritHitChanceBuff(BuffName, 0);
		var lightningJumpTileDamageModifier = new LightningJumpChanceBuff(BuffName, 0);
		foreach (var target in this.ValidCastTiles(tile, board))
		{
			var enemy = target as SimpleRanged;
			Func<IStats, IStats> statsOp = stats =>
                {
                    var statsWithCrit = critHitChanceBuff.Affect(stats);
                    var statsWithParry = lightningJumpTileDamageModifier.Affect(statsWithCrit);
                    return statsWithParry;
                };
			dictionary.Add(enemy, this.Owner.PhysicalDamagePrediction(enemy, source.CurrentTile, enemy.CurrentTile, 0, statsOp,  1));
		}
		return dictionary;
	}
}
