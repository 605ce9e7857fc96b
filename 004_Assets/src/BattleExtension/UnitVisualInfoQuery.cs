using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Effects;
using BattleLogic.StatsModifiers;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;
using HeroLinq;
using BattleExtension.Enumerations;

namespace BattleExtension
{

	/// <summary>
	/// Read-only display view over one unit in the current game state. Most collection members
	/// return an empty list when the stack has no units left.
	/// </summary>
	public class UnitVisualInfoQuery : IUnitVisualInfo
	{
		private BaseHeroGame game;
		private BaseUnit unit;
		public IUnitStats statsDef;
		private const int AMOUNT_STARS = 5;


		public UnitVisualInfoQuery (BaseHeroGame _game, BaseUnit _unit, IUnitStats _def)
		{
			game = _game;
			unit = _unit;
			statsDef = _def;
		}
		#region Ability Information
		public virtual int StackSize
		{
			get {
				// Clamped so a stack that took more damage than it has units reports 0 rather than
				// a negative count. Other members gate on StackSize > 0.
				return Math.Max(unit.DamageSystem.UnitsLeft,0);
			}
		}

		public virtual int ResidualHP 
		{
			get
			{
				return unit.DamageSystem.ResidualHP ();
			}
		}
		public virtual float AverageDamage {
			get {
				int dmin = unit.DamageSystem.UnitStats.DamageMin;
				int dmax = unit.DamageSystem.UnitStats.DamageMax;
				int amount = unit.DamageSystem.UnitsLeft;
				double crit = unit.DamageSystem.UnitStats.CriticalHitChance;
				double critBoost = unit.DamageSystem.UnitStats.CriticalHitBonusDamage;
				float avgDmg = ((dmin + dmax) / 2f);
				avgDmg *= amount;
				// Crit adds a flat critBoost to the whole stack's damage, not a per-unit bonus.
				// Example: damage 2..4 and 10 units gives 30; with crit 0.2 and boost 5 this is
				// 0.8*30 + 0.2*35 = 31.
				avgDmg = (float)((1 - crit) * avgDmg + crit * (avgDmg + critBoost));
				return avgDmg;
			} 
		}

		//Whether this unit is hindered by its current tile
		public virtual bool IsHindered
		{
			get
			{
				return unit.CurrentTile.AffectedTile(game.CurrentState().Board).Hinders(unit);
			}
		}

		public float GetDamageMeter(float maxDamage)
		{
			// Rounds up to whole stars, then scales to 0..1 in fifths. Example: 31 against a
			// maxDamage of 100 gives ceil(1.55) = 2, so 0.4. The result can pass 1 when
			// AverageDamage exceeds maxDamage. A maxDamage of 0 gives infinity or NaN, not an
			// exception.
			return (float)System.Math.Ceiling(AMOUNT_STARS * AverageDamage / maxDamage)/5f;
		}

		//The buffs this unit received
        public virtual IEnumerable<BuffTypes> Buffs
        {
            get
            {
				//If the current tile is unknown to the client, then we can't show any buffs becuase we don't even know the tile
				if (unit.CurrentTile == null) {
					return new List<BuffTypes> ();
				}
				List<TerrainEffect> terrainEffects = unit.CurrentTile
				.TerrainEffects(game.CurrentState().Board).ToList();
                // Adds one Fire entry per fire effect, so the list can hold Fire more than once.
                List<BuffTypes> unitBuffs = terrainEffects.Where (delegate(TerrainEffect effect) {
					return  effect is FireEffect;
				}).Select<TerrainEffect,BuffTypes>(delegate(TerrainEffect effect) {
						return BuffTypes.Fire;
						}).ToList();

				//Add unit buffs:
				//Magical Aura:
				if (terrainEffects.Find (delegate(TerrainEffect fx) {
						return fx is MagicalAuraEffect;
					}) != null) {
					unitBuffs.Add (BuffTypes.MagicalAura);
				}
				//Tile Buffs:
				//Forest:
				if (unit.CurrentTile.TileType == TileType.Forest) {
					unitBuffs.Add (BuffTypes.Forest);
				}
				//Village
				else if (unit.CurrentTile is VillageTile) {
					unitBuffs.Add (BuffTypes.Village);
				} else if (unit.CurrentTile is TowerTile) {
					unitBuffs.Add (BuffTypes.Tower);
				}
				//Movement overrides
				MovementOverrideDebuff ovrd = unit.StatModifiers.Find (delegate(IStatsModifier mod) {
					return mod is MovementOverrideDebuff;
				}) as MovementOverrideDebuff;
				// NewMovement 1 shows Crippled and 0 shows Lock. Any other value adds no buff.
				if (ovrd != null && ovrd.NewMovement == 1) {
					unitBuffs.Add (BuffTypes.Crippled);
				} else if (ovrd != null && ovrd.NewMovement == 0) {
					unitBuffs.Add (BuffTypes.Lock);
				}
				//Protected flanks:
				bool hasFriendly = false;
				foreach (ITile neighbor in unit.CurrentTile.Neighbors()) {
					BaseUnit other = neighbor.GetContent(game.CurrentState().Board) as BaseUnit;
					if (other != null && other.Owner == unit.Owner) {
						bool connected = unit.CurrentTile.AreSymetricallyConnected(neighbor);
						// Latches to true once any friendly neighbor is symmetrically connected.
						hasFriendly = hasFriendly ? hasFriendly : connected;
						//Check treeheal on forest
						if (other.PassiveAbilities.Find (delegate(IPassiveAbility ab) {
								return ab is TreeHealAbility;
							}) !=null ) {
							unitBuffs.Add (BuffTypes.Village);
						}
					}
				}
				// ProtectedFlanks needs both a connected friendly neighbor and the modifier on
				// this unit.
				if (hasFriendly &&
					unit.AdditiveBonusModifiers.Find (delegate(BattleLogic.IDamagePartModifier ab) {
						return ab is ProtectedFlanksDamageModifier;
					}) != null) {
					unitBuffs.Add (BuffTypes.ProtectedFlanks);
				}

				//Put as last buff so that icon is shown over other buffs
				//BloodFrenzy
				IPassiveAbility bloodFrenzy = unit.PassiveAbilities.Find (delegate (IPassiveAbility ab) {
					return ab is BloodFrenzyAbility;
				});
				if (bloodFrenzy != null && (bloodFrenzy as BloodFrenzyAbility).IsActive) {
					unitBuffs.Add (BuffTypes.BloodFrenzy);
				}
                return unitBuffs;
            }
        }

		//This unit's movement range
		public virtual IEnumerable<ITile> MovementTiles 
		{
            get
            {
				if (StackSize > 0)
				{

					return unit.ReachableTiles(game.CurrentState().Board, -1);
				}
				return new List<ITile>();
            }
		}

		//Its movement range, including the current tile
		public virtual IEnumerable<ITile> MovementTilesPlusCurrentTile 
		{
			get {
				if (StackSize > 0)
				{
					// The current tile is appended last, so abilities usable without moving are
					// covered.
					return MovementTiles.Concat(Enumerable.Repeat(unit.CurrentTile, 1));
				}
				return new List<ITile>();
			}
		}

	
		//For each ability, its valid tiles to be casted
        public virtual IEnumerable<KeyValuePair<KeyValuePair<IAbility,ITile>, IEnumerable<ITargetable>>> AttackableTargets
		{
            get
            {
				if (StackSize > 0) {
					// Lazily built pairs of ability and tile. The board is read when the result is
					// enumerated, not when the property is read.
					return unit.Abilities.SelectMany< IActiveAbility, KeyValuePair<KeyValuePair<IAbility, ITile>, IEnumerable<ITargetable>>>(
					     ability => 
						MovementTilesPlusCurrentTile.Select(
							tile => new KeyValuePair<KeyValuePair<IAbility, ITile>, IEnumerable<ITargetable>>
							(new KeyValuePair<IAbility, ITile>(ability, tile),
							 ability.ValidCastTiles(tile,game.CurrentState().Board))));
				}
				return new List<KeyValuePair<KeyValuePair<IAbility, ITile>, IEnumerable<ITargetable>>>();

            }
        }

		//For each nonCastableAbility, the tiles that would prevent its casting
		public virtual IEnumerable<KeyValuePair<KeyValuePair<IAbility,ITile>,  IEnumerable<IInvalidAction>>> InvalidTargets
		{
		
            get
            {
				if (StackSize > 0) {
					return unit.NonCastableAbilities.SelectMany< INonCastable, KeyValuePair<KeyValuePair<IAbility,ITile>, IEnumerable<IInvalidAction>>>(
					     ability => 
						MovementTilesPlusCurrentTile.Select(
							tile => new KeyValuePair<KeyValuePair<IAbility,ITile>,IEnumerable<IInvalidAction>>
							(new KeyValuePair<IAbility, ITile>(ability as IAbility, tile),
							 ability.InvalidCastsFrom(tile,game.CurrentState().Board))));
				}
				return new List<KeyValuePair<KeyValuePair<IAbility,ITile>,IEnumerable<IInvalidAction>>>();

            }

		}

		//For each ability that has tiles affected by the Nova keyword these tiles
		public IEnumerable<KeyValuePair<ITile, IEnumerable<ITile>>> TileAffectedByNova
		{
			get {
				//Check nova
				if (StackSize > 0) {
					// Only the first Nova ability is considered.
					Nova nova = unit.Abilities.OfType<Nova> ().FirstOrDefault ();
					if (nova != null) {
						return MovementTilesPlusCurrentTile.Select (
							tile => new KeyValuePair<ITile, IEnumerable<ITile>> (tile,
								nova.AffectedTiles (tile, game.CurrentState ().Board)));
					}
				}

				return new List<KeyValuePair<ITile, IEnumerable<ITile>>>();
			}

		}
							
		//All the unit's currentlu available abilities (i.e, no used singluse ones)
		public virtual IEnumerable<IActiveAbility> ActiveAbilities
		{

			get {
				if (StackSize > 0) {
					return unit.Abilities.Where (
						ability => !(ability is SingleUseAbility) || !(ability as SingleUseAbility).Used
					);
				}
				return new List<IActiveAbility>();
			} 
		}

		//All the unit's abilities. In addition to ActiveABilities it will include unavailable ones such as singleUse ones already used.
		public virtual IEnumerable<IActiveAbility> AllAbilities
		{

			get
			{
				if (StackSize > 0) {
					return unit.Abilities;
				}
				return new List<IActiveAbility>();
			} 
		}

		//All of the unit's passive abilities
		public virtual IEnumerable<IPassiveAbility> PassiveAbilities
        {

			get {
				return unit.PassiveAbilities;
			}
		}

		//Decimation:
		//Return the units that this unit will get extra damage against
		public virtual IEnumerable<BaseUnit> DecimateUnits
		{
			get {
				// Takes the first player who is not the owner. First throws when there is no such
				// player.
				BaseHeroPlayer opponent = game.CurrentState().Players.Where(x => x != unit.Owner).First();
				//Alpha players onl have BaseUnits right now
				return opponent.Units.OfType<BaseUnit>().Where (
					otherUnit => CounterTable.Counters (unit.DamageSystem.Class,otherUnit.DamageSystem.Class)
				);
			}
		}
			
		//Battlefield Control:
		//Will return the neighbors under battlefield control, together with the current tile
		public virtual IEnumerable<ITile> BattlefieldControlTiles
		{
			get
			{
				// Checks the stats definition's ability list rather than unit.Abilities.
				if (StackSize > 0 && AbilitiesDefinitionExtension.Contains(statsDef.Abilities, AbilityTypes.BattlefieldControl))
				{
					List<ITile> tileList = unit.CurrentTile.Neighbors().Where(
						tile => tile.TerrainEffects(game.CurrentState().Board).
						Where(effect => effect is BattleFieldControlEffect).
						FirstOrDefault() != null).ToList();

					// The current tile is always included, even when no neighbor is under control.
					return tileList.Concat(Enumerable.Repeat(unit.CurrentTile, 1));
				}
				return new List<ITile>();
			}
		}

		//Combined damage predictions:
		//This function will merge the targets of its movement tiles, with the targets from the give tile
		//thus giving you a compilation as to the damage you can assess.+-
		//Used when you want to see both the additional minimum damage you can inflict if you move,
		//and a simple preview on the current tile (applicable to rain of fire and maybe tree of healing).
		//Although I consider this dirty, tt's practical as it will at most have only 7 entries with predictions
		public virtual Dictionary<BaseUnit,DamagePrediction> GetCombinedDamagePredictionTargets(IActiveAbility ability)
		{
			// Returns an empty dictionary for a null ability, whereas GetDamagePredictionTargets
			// returns null in that case.
			if (ability == null) {
				return new Dictionary<BaseUnit, DamagePrediction>();
			}

			Dictionary<BaseUnit,DamagePrediction> combinedPreds;
			//Case of the Rain of fire - it should depend on the current tile and not the surrounding ones
			//BattleLogic's minDamagePredictionfunction has a poor implementation since it uses a dictionary
			//To get the predictions of each unit. Unfortunetaly we can't plug into this function because
			//it wouldn't be intuitive enough - obviously its untenable to generate predictors for EVERY
			//combination of stats of units and terrain/building buffs - so we should either change BattleLogic to supply this
			//function with the unit and its coordinates or do some hackey comparison thing.
			if (!(ability is RainOfFire))
			{
				combinedPreds = new Dictionary<BaseUnit, DamagePrediction> ();
				//Go over all possible tiles you can move to
				foreach (var tile in MovementTiles) {
					//Add the targets of this ability with this tile
					Dictionary<BaseUnit,DamagePrediction> newPreds = ability.AllMinDamagePredictionsOn (tile, game.CurrentState ().Board);
					foreach (var pred in newPreds) {
						DamagePrediction knownPred = null;
						//If the dictionary already has an entry for this key
						if (combinedPreds.TryGetValue (pred.Key, out knownPred)) {
							//Keep the known prediction unless the new one has a smaller max value
							combinedPreds [pred.Key] = (knownPred.Max <= pred.Value.Max) ? knownPred : pred.Value;
						} else {
							//Else add it without more precaution.
							combinedPreds.Add (pred.Key, pred.Value);

						}
					}
				}
			} else {
				//RoF case is extremely simple:
				combinedPreds = ability.AllMinDamagePredictionsOn (unit.CurrentTile, game.CurrentState().Board);
			}
			//Finally add self preds
			foreach(var pred in GetDamagePredictionTargets(ability,unit.CurrentTile)) {
				combinedPreds [pred.Key] = pred.Value;
			}
			return combinedPreds;
		}

		//Get information about all the predictions towards units and Tiles thanks to a common ability.

		public virtual Dictionary<BaseUnit, DamagePrediction> GetDamagePredictionTargets(IActiveAbility ability, ITile tile) {
			if (ability == null || tile == null) {
				return null;
			}

			Dictionary <BaseUnit, DamagePrediction> allPreds = ability.AllMinDamagePredictionsOn (tile, game.CurrentState().Board);
			if (allPreds == null) {
				return new Dictionary<BaseUnit, DamagePrediction>();
			}

			RainOfFire rain = ability as RainOfFire;
			TreeOfHealingAbility tree = ability as TreeOfHealingAbility;
			if (rain != null) {
				Dictionary<BaseUnit, DamagePrediction> rainPreds = new Dictionary<BaseUnit, DamagePrediction> ();
				List<ITile> rainTiles = rain.TargetsFrom (tile, game.CurrentState ().Board).ToList ();
				foreach (var pred in allPreds) {
					// Keeps only units standing on a tile this ability actually targets from the
					// given tile.
					if (rainTiles.Contains (pred.Key.CurrentTile)) {
						rainPreds.Add (pred.Key, pred.Value);
					}
				}
				allPreds = rainPreds;
			}
			if (tree != null) {
				Dictionary<BaseUnit, DamagePrediction> healPreds = new Dictionary<BaseUnit, DamagePrediction> ();
				List<ITile> healTiles = tree.TargetsFrom (tile, game.CurrentState ().Board).ToList ();
				foreach (var pred in allPreds) {
					if (healTiles.Contains (pred.Key.CurrentTile)) {
						healPreds.Add (pred.Key, pred.Value);
					}
				}
				allPreds = healPreds;
			}
			return allPreds;
		}

		public virtual DamagePrediction GetSelfDamagePrediction(ITile tile) {
			if (tile == null) {
				return null;
			}

			//Get all terrain effects on the supplied tile (if any)
			FireEffect fireDmg = tile.TerrainEffects(game.CurrentState().Board).OfType<FireEffect> ().FirstOrDefault();
			if (fireDmg != null) {
				return fireDmg.DamagePrediction (unit);
			}
			//Weird construct but I refrained from changing battleLogic
			return new DamagePrediction (0, 0, 0, 0, DamageType.Physical);
		}

		//The zone of terror contains the tiles where this unit could attack the enemy if he moves onto them
		public virtual IEnumerable<ITile> ZoneOfTerror 
		{
            get
            {
				return  unit.Abilities.SelectMany<
										IActiveAbility, ITile> (
											ability =>
											MovementTilesPlusCurrentTile.SelectMany<
											ITile ,ITile> (
												 tile => ability.ZoneOfTerror(tile,game.CurrentState().Board))).Distinct();
			}
		}

		#endregion
	}
}
