/*
 * A magical attack ability whose action is a LightningAttackAction, carrying the ignition chance,
 * falloff flag and base damage type given at construction. Predictions for each valid target come
 * from the ranged owner's magical damage prediction from the cast tile.
 */
using System.Collections.Generic;
using System.Linq;

using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic.Actions;
using BattleLogic.StatsModifiers;

namespace BattleLogic.Abilities
{
	public class LightningAttackAbility : MagicalAttackAbility
	{
		public double IgnitionChance { get; private set; }
		public bool DamageFalloff { get; private set; }
		public DamageType BaseDamageType { get; private set; }

		public LightningAttackAbility (SimpleRanged unit, double IgnitionChance, bool DamageFalloff, DamageType baseDamageType) : base (unit)
		{
			this.IgnitionChance = IgnitionChance;
			this.DamageFalloff = DamageFalloff;
			this.BaseDamageType = baseDamageType;
		}

		public override TileObjectAction BuildActionTo (ITile from, IEnumerable<ITile> to, Board board)
		{
			// Only the first tile of `to` is used, and its content is cast to BaseUnit.
			return new LightningAttackAction (Owner, to.First ().GetContent (board) as BaseUnit, IgnitionChance, DamageFalloff, BaseDamageType);
		}

		public override Dictionary<BaseUnit, DamagePrediction> AllMinDamagePredictionsOn (ITile tile, Board board)
		{
			var dict = new Dictionary<BaseUnit, DamagePrediction> ();
			foreach (var target in ValidCastTiles (tile, board)) {
				var unit = target as BaseUnit;
				dict.Add (unit, Ranged.MagicalDamagePrediction (unit, tile, null, 0, 1));
			}
			return dict;
		}
	}
}
