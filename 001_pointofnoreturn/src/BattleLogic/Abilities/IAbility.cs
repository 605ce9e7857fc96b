/*
 * Declares an ability owned by a unit. It lists the actions and valid targets it can produce from
 * a tile on a board, builds the action between two tiles, predicts damage per affected unit, and
 * is used through Use.
 */
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
	public interface IAbility
	{
		BaseUnit Owner { get; }
		IEnumerable<TileObjectAction> CastsFrom(ITile tile, Board board);
		IEnumerable<ITargetable> ValidCastTiles(ITile tile, Board board);
		IEnumerable<ITile> ZoneOfTerror(ITile tile, Board board);
		TileObjectAction BuildActionTo(ITile from, ITile to, Board board);
		IEnumerable<KeyValuePair<BaseUnit,DamagePrediction>> AllDamagePredictionsOn(ITile tile, Board board);
		void Use();
	}
}
