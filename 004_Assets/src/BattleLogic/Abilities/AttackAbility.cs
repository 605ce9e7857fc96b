/*
 * Provides a ranged unit's basic attack. A breadth-first search from a tile, bounded by the unit's
 * range, finds the reachable tiles, keeps those the unit can attack, and maps their contents to
 * targets. Each target is then turned into an attack action, or into a physical damage prediction
 * keyed by unit. InvalidCastsFrom flags distant targets as RangeInMelee while a non-environment
 * attackable tile is directly connected.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities
{
public class AttackAbility : IAbility, IEventAwareAbilty, IActiveAbility, INonCastable
{
	public BFS AttackStrategy { get; set; }
	public SimpleRanged Ranged { get; private set; }

	public AttackAbility(SimpleRanged unit)
	{
		Ranged = unit;
		AttackStrategy = new AttackBFS(unit);
	}

	public BaseUnit Owner { get { return Ranged; } }

	public IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board)
	{
		// Only the tile's connected neighbors are checked here, so this array holds the targets
		// that count as melee contact.
		var attackableTiles = tile.ConnectedNeighbors ().AttackableBy (this.Ranged, board).ToArray();
		// Environment units next to the unit do not trigger the melee restriction; only another
		// attackable occupant does.
		if (attackableTiles.Where(attackableTile => !(attackableTile.GetContent(board) is EnvironmentUnit)).Count() > 0)
		{
			var rangedTilesInNeighborRange = new BFS()
				.Start(tile, Ranged.Range, board)
				.AttackableBy (this.Ranged, board)
				.ToArray();

			// Set difference of all attackable tiles in range minus the adjacent ones: with 5
			// attackable tiles in range, 2 of them adjacent, the other 3 become invalid.
			HashSet<ITile> exceptionTiles = new HashSet<ITile>(rangedTilesInNeighborRange);
			exceptionTiles.ExceptWith (attackableTiles);
			return exceptionTiles.Select (enemyTile => new InvalidAction(enemyTile, InvalidActionType.RangeInMelee));
		}
		return Enumerable.Empty<IInvalidAction>();
	}

    public void Use()
    {
    }

	public IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board)
	{
			return AttackStrategy.Start(tile, Ranged.Range, board);
	}

	public virtual TileObjectAction BuildActionTo(ITile from, IEnumerable<ITile> to, Board board)
	{
		// Only the first tile in to is used, and its content is cast to BaseUnit, so content that
		// is not a unit yields a null target.
		return new AttackAction(Owner, to.First().GetContent(board) as BaseUnit, 0, 1);
	}

	public IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board)
	{
		// Targeting asks the tile for the unit's range, while ZoneOfTerror uses Ranged.Range
		// directly, so the two can differ on some tiles.
		int rangeOfUnitOnTile = tile.RangeFor(Ranged);

		IEnumerable<ITile> tilesWithinUnitRange = AttackStrategy.Start(tile, rangeOfUnitOnTile, board);

		// Yields the occupants of the tiles rather than the tiles themselves.
		var result = tilesWithinUnitRange.AttackableBy(Owner, board).Select(atile => atile.GetContent(board));
		return result;
	}

	public virtual Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn(ITile tile, Board board)
	{
		var dict = new Dictionary<BaseUnit, DamagePrediction>();
		foreach (var target in this.ValidCastTiles(tile, board))
		{
			var enemy = target as BaseUnit;
			// Dictionary.Add throws if the same unit is yielded twice.
			dict.Add(enemy, Ranged.PhysicalDamagePrediction(enemy, tile, null, 0, null, 1));
		}
		return dict;
	}

	public virtual IEnumerable<TileObjectAction> CastsFrom(ITile tile, Board board)
	{
		IEnumerable<ITargetable> attackables = this.ValidCastTiles(tile, board);
		// Each target's current tile is wrapped as a one-element sequence to fit BuildActionTo,
		// which reads only the first tile.
		var casts = attackables.OfType<BaseUnit>().Select(attackable => BuildActionTo(tile, Enumerable.Repeat(attackable.CurrentTile, 1), board));
		return casts;
	}

    public IGameStateEvent EmitEvent(AbilityAction abilityAction)
    {
        return null;
    }
}
}
