/*
 * The battle view's questions about one unit, handed out by UnitVisualInfoDelegate: stack and
 * damage figures, buffs, reachable tiles and abilities, and damage predictions. Attackable and
 * invalid targets are grouped under pairs of an ability and a tile.
 */
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;

namespace BattleExtension
{
	/// <summary>
	/// What the battle view shows of a unit: its stack, damage, buffs, reach and targets.
	/// </summary>
	public interface IUnitVisualInfo
	{
		int StackSize { get; }
		int ResidualHP { get; }
		float AverageDamage { get; }
		bool IsHindered { get; }
		/// <summary>
		/// The caller supplies the largest damage to measure this unit's damage against.
		/// </summary>
		float GetDamageMeter(float maxDamage);
		IEnumerable<BuffTypes> Buffs { get; }
		IEnumerable<ITile> MovementTiles { get; }
		/// <summary>
		/// Each entry pairs an ability with a tile, and lists the targets reachable with that pair.
		/// </summary>
		IEnumerable<KeyValuePair<KeyValuePair<IAbility,ITile>, IEnumerable<ITargetable>>> AttackableTargets { get; }
		/// <summary>
		/// Same grouping as AttackableTargets, but each pair lists the reasons its action is
		/// invalid.
		/// </summary>
		IEnumerable<KeyValuePair<KeyValuePair<IAbility,ITile>, IEnumerable<IInvalidAction>>> InvalidTargets { get; }
		IEnumerable<IActiveAbility> ActiveAbilities { get; }
		IEnumerable<IActiveAbility> AllAbilities { get; }
		IEnumerable<IPassiveAbility> PassiveAbilities { get; }
		IEnumerable<BaseUnit> DecimateUnits { get; }
		IEnumerable<ITile> BattlefieldControlTiles { get; }
		Dictionary<BaseUnit, DamagePrediction> GetCombinedDamagePredictionTargets(IActiveAbility ability);
		/// <summary>
		/// Unlike the combined form, this takes a tile and predicts only for that ability-and-tile
		/// pair.
		/// </summary>
		Dictionary<BaseUnit, DamagePrediction> GetDamagePredictionTargets(IActiveAbility ability, ITile tile);
		DamagePrediction GetSelfDamagePrediction(ITile tile);
		IEnumerable<ITile> ZoneOfTerror { get; }
	}
}
