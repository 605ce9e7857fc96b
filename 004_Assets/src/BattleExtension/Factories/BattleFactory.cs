/*
 * Builds the runtime battle objects from their definitions: the board, the players and the units.
 * GetBoard lets a TileFactory fill a Board, then ConnectTiles swaps each bridge and tower position
 * for a wrapper tile and links it to neighbours according to its rotation. GetPlayer maps a player
 * type to a concrete human, AI, replay or networked player. GetUnit and GetEnvironmentUnit copy a
 * stat definition into a fresh Stats object, attach a DamageSystem bounded by the config's
 * effectiveness range, and finish with addAbilities. addAbilities rebuilds the unit's ability
 * lists, and for most abilities it falls back to the config's ability parameters when the unit's
 * own values are unset.
 */
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleExtension.Factories;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Players;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleExtension.Factories
{
	/// <summary>
	/// Holds no state of its own, so one instance can serve any number of battles; every method
	/// works only on the arguments it is given.
	/// </summary>
	public class BattleFactory : IBattleFactory
	{
		public BattleFactory()
		{
			
		}
		
		/// <summary>
		/// Tile creation and tile linking happen in two passes. The factory fills every position
		/// first, and only after that are the bridge and tower positions replaced and wired.
		/// </summary>
		public Board GetBoard(
			IBoardDefinition board,
			IBattleConfig gameConfig,
			HeroBattleState state
				)
		{
			var tileFactory = new TileFactory(board, gameConfig, state);
			// The Board takes its size from the definition and gets each tile from tileFactory, so
			// the definition and the factory must describe the same grid.
			var result = new Board(board.Width, board.Height, tileFactory);
			// This must run after the Board exists, because each wrapper is built around the tile
			// the factory already placed at that position.
			ConnectTiles(result, board);
			return result;
		}

		/// <summary>
		/// Scans the full Width × Height grid of the definition. Positions whose type is neither
		/// Bridge nor Tower keep the tile the factory made.
		/// </summary>
		void ConnectTiles (Board result, IBoardDefinition def)
		{
			for(int x = 0; x < def.Width; x++)
				for(int y = 0; y < def.Height; y++)
					if (def.Tiles[x,y].Type == TileTypes.Bridge)
					{
						// The wrapper takes the factory's tile at (x, y). It is then stored back
						// into Positions, so later lookups at that coordinate return the
						// BridgeTile and not the plain tile.
						var tile = new BridgeTile(result.TileAt(x,y));
						result.Positions[x,y] = tile;
						AddBridgeConnectivity(tile, def.Tiles[x,y]);	
					}
				else if(def.Tiles[x,y].Type == TileTypes.Tower){
						// Towers use the same wrap-and-replace step as bridges, but they get one
						// connection instead of a pair.
						var tile = new TowerTile(result.TileAt(x,y));
						result.Positions[x,y] = tile;					
						AddTowerConnectivity(tile, def.Tiles[x,y]);
					}	
		}
		
		/// <summary>
		/// Gives a tower a single connection to the neighbour its rotation faces. For example, Top
		/// links to North() and BottomRight links to SouthEast(). Any rotation not listed leaves
		/// the tower with no connection. The returned tile is the same object that was passed in,
		/// and ConnectTiles ignores it.
		/// </summary>
		ITile AddTowerConnectivity(TowerTile towerTile, ITileDefinition towerDefinition)
		{
			switch(towerDefinition.Rotation)
			{
				case TileRotation.Top: 
				towerTile.SetConnection(towerTile.North());
					break;
				case TileRotation.Bottom:
				towerTile.SetConnection(towerTile.South());
					break;
				case TileRotation.BottomRight:
				towerTile.SetConnection(towerTile.SouthEast());
					break;
				case TileRotation.TopLeft:
				towerTile.SetConnection(towerTile.NorthWest());
					break;
				case TileRotation.BottomLeft:
				towerTile.SetConnection(towerTile.SouthWest());
					break;
				case TileRotation.TopRight:
				towerTile.SetConnection(towerTile.NorthEast());
					break;
				default : 					
					break;
			}
			
			return towerTile;
		}
		
		/// <summary>
		/// Gives a bridge two connections on opposite sides. The two rotations of each pair share
		/// one axis: Top and Bottom both give North–South, BottomRight and TopLeft give
		/// SouthEast–NorthWest, and TopRight and BottomLeft give SouthWest–NorthEast. Any other
		/// rotation leaves the bridge unconnected.
		/// </summary>
		ITile AddBridgeConnectivity(BridgeTile bridgeTile, ITileDefinition bridgeDefinition)
		{
			switch(bridgeDefinition.Rotation)
			{
				case TileRotation.Bottom:
					case TileRotation.Top: 
						bridgeTile.SetConnections(bridgeTile.North(), bridgeTile.South());
					break;
				case TileRotation.BottomRight:
					case TileRotation.TopLeft: 
						bridgeTile.SetConnections(bridgeTile.SouthEast(), bridgeTile.NorthWest());
					break;
				case TileRotation.TopRight:
					case TileRotation.BottomLeft: 
						bridgeTile.SetConnections(bridgeTile.SouthWest(), bridgeTile.NorthEast());
					break;
				default :
					break;
				
			}
			return bridgeTile;
		}
		
		/// <summary>
		/// Only the three FastGreedyAI-based types read battleDef; every other branch ignores it.
		/// An unrecognised type falls through to a Human player.
		/// </summary>
		public BaseHeroPlayer GetPlayer(
			PlayerTypes type,
			IBattleDefinition battleDef
			)
		{
			switch(type)
			{
			case PlayerTypes.Human:
				return new Human();
			case PlayerTypes.StupidAI:
				return new StupidAIExample();
			case PlayerTypes.FastGreedyAI:
					// Each FastGreedyAI variant is given the battle's Seed right after it is
					// built.
					BaseHeroPlayer player = new FastGreedyAI();
					((player as FastGreedyAI)).SetSeed(battleDef.Seed);
					return player;
			case PlayerTypes.AntiMagesAI:
					// Same AI as FastGreedyAI, but built with attack rules that prefer Mage-class
					// targets.
					BaseHeroPlayer antiMagesPlayer = new FastGreedyAI(new AttackRules(new ClassPreference(UnitClass.Mage)));
					((antiMagesPlayer as FastGreedyAI)).SetSeed(battleDef.Seed);
					return antiMagesPlayer;
			case PlayerTypes.AntiRangedAI:
					// Same AI again, with attack rules built on a ranged preference.
					BaseHeroPlayer antiRangedPlayer = new FastGreedyAI(new AttackRules(new RangedPreference()));
					((antiRangedPlayer as FastGreedyAI)).SetSeed(battleDef.Seed);
					return antiRangedPlayer;
			case PlayerTypes.DamagePreventionAI:
					return new DamagePreventionAI();
			case PlayerTypes.AggressiveAI:
					return new RandomAggressiveAI();
			case PlayerTypes.MCTS:
					return new BattleLogic.Players.MCTS.AggressiveMCTS();
                case PlayerTypes.Replay:
					return new Replay();
                case PlayerTypes.Networked:
					return new NetworkedPlayer();
			default:
				return new Human();
			}	
		}
		
		/// <summary>
		/// Rebuilds the unit's abilities from the flags in definition.Abilities. Only Abilities is
		/// cleared. PassiveAbilities entries are appended to whatever the unit already holds.
		/// gameConfig may be null; every fallback below checks for that first.
		/// </summary>
		public void addAbilities(SimpleRanged unit, IUnitStats definition, HeroBattleState state, IBattleConfig gameConfig)
		{
			unit.Abilities.Clear();
			
			// Null whenever there is no config or the config has no ability section. The
			// parameterised branches below use it as their source of fallback values.
			IAbilitiesDefinition abilityDefinition = gameConfig != null && gameConfig.AbilitiesConfig != null ? gameConfig.AbilitiesConfig : null;

			// The early abilities are each put at index 0, so the last one inserted ends up first.
			// For example, a unit with PhysicalAttack and Nova ends with [Nova, AttackAbility].
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.PhysicalAttack))
			{
				unit.Abilities.Insert(0, new AttackAbility(unit));
			}
			
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.MagicalAttack))
			{
				unit.Abilities.Insert(0, new MagicalAttackAbility(unit));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.PushBack))
			{
				unit.Abilities.Insert(0, new PushBack(unit));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.LanceDance))
			{
				unit.Abilities.Insert(0, new LanceDance(unit));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Nova))
			{
				unit.Abilities.Insert(0, new Nova(unit, state));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.RainOfFire))
			{
				unit.Abilities.Insert(0, new RainOfFire(unit, state));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.BattlefieldControl))
			{
				// A passive, so it goes into PassiveAbilities and does not affect the order of the
				// active list.
				unit.PassiveAbilities.Add(new ZoneOfControl(unit, state.Board));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Retribution))
			{
				unit.Abilities.Insert(0, new Retribution(unit));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.ExplodeOnDeath))
			{
				// The explosion uses the ability's own DamageMax when that is positive, and
				// otherwise the unit's DamageMax. For example, an ability value of 0 with a unit
				// DamageMax of 12 explodes for 12.
				if (definition.Abilities.ExplodeOnDeath.DamageMax > 0)
				{
					unit.PassiveAbilities.Add(new ExplodeOnDeath(unit, state, definition.Abilities.ExplodeOnDeath.DamageMax));
				}
				else
				{
					unit.PassiveAbilities.Add(new ExplodeOnDeath(unit, state, definition.DamageMax));
				}
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Mortar))
			{
				var mortar = definition.Abilities.Mortar;
				// If either hit count is not positive, the whole mortar block is replaced by the
				// config's Mortar, not only the missing value. For example, CloseHits 3 with
				// FarHits 0 takes all five numbers from the config.
				if(mortar.CloseHits <= 0 || mortar.FarHits <= 0)
				{
					if(gameConfig != null && gameConfig.AbilitiesConfig != null && gameConfig.AbilitiesConfig.Mortar != null)
					{
						mortar = gameConfig.AbilitiesConfig.Mortar;
					}
				}

				// When the call comes from GetUnit the unit is a plain SimpleRanged, so this cast
				// yields null. Only units built by GetEnvironmentUnit pass themselves through it.
				unit.Abilities.Insert(0, new MortarAbility(
						unit as EnvironmentUnit,
						state,
					mortar.CloseHits,
					mortar.FarHits,
					(float)mortar.CloseFactor,
					(float)mortar.FarFactor,
					mortar.ReloadTurns));
			}

			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.DualShot))
			{
				var dualShot = definition.Abilities.DualShot;
				// DualShot is built from the unit alone and takes no parameters from either
				// definition.
				unit.Abilities.Insert(0, new DualShot(unit));
			}
			// From here on, most active abilities are appended with Add rather than inserted at 0,
			// so they follow the abilities inserted above.
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.CripplingShot))
			{
				var cripplingShot = definition.Abilities.CripplingShot;

				// CripplingShot treats BuffExpireTurns as its "is this configured" value. If it is
				// zero or less, the config's CripplingShot replaces the whole entry.
				if(cripplingShot.BuffExpireTurns <= 0)
				{
					if(abilityDefinition != null && abilityDefinition.CripplingShot != null)
					cripplingShot = abilityDefinition.CripplingShot;
				}

				unit.Abilities.Add(new CripplingShotAbility(unit, state, 
				    cripplingShot.BaseDamageMultiplier, 
				cripplingShot.BuffExpireTurns));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.FuriousWhirlwind))
			{
				var furious = definition.Abilities.FuriousWhirlwind;

				// The !(x > 0) checks below are true for zero and for negatives, and for floating
				// values also for NaN. In any of those cases the config's entry is used when one
				// exists.
				if(!(furious.DamageMultiplier > 0))
				{
					if(abilityDefinition != null && abilityDefinition.FuriousWhirlwind != null)
						furious = abilityDefinition.FuriousWhirlwind;
				}

				unit.Abilities.Add(new FuriousWhirlwindAbility(unit, state,
				    furious.DamageMultiplier));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Rush))
			{
				var rush = definition.Abilities.Rush;

				if(!(rush.DamageBonus > 0))
				{
					if(abilityDefinition != null && abilityDefinition.Rush != null)
						rush = abilityDefinition.Rush;
				}

				// Rush is a passive. Its DamageBonus is narrowed to float, and MovementBonus is
				// passed through unchanged.
				unit.PassiveAbilities.Add(new RushAbility(state, unit, (float)rush.DamageBonus, rush.MovementBonus));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Evasion))
			{
				var evasion = definition.Abilities.Evasion;

				if(!(evasion.DamageBonus > 0))
				{
					if(abilityDefinition != null && abilityDefinition.Evasion != null)
						evasion = abilityDefinition.Evasion;
				}

				unit.PassiveAbilities.Add(new EvasionAbility(unit, (float)evasion.DamageBonus));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.ProtectedFlanks))
			{
				var flanks = definition.Abilities.ProtectedFlanks;

				if(!(flanks.DamageBonus > 0))
				{
					if(abilityDefinition != null && abilityDefinition.ProtectedFlanks != null)
						flanks = abilityDefinition.ProtectedFlanks;
				}

				// Protected flanks needs the board as well as the unit.
				unit.PassiveAbilities.Add(new ProtectedFlanksAbility(unit, state.Board, (float)flanks.DamageBonus));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.MasterOfPlains))
			{
				var master = definition.Abilities.MasterOfPlains;

				if(!(master.MultiplierBonus > 0))
				{
					if(abilityDefinition != null && abilityDefinition.MasterOfPlains != null)
						master = abilityDefinition.MasterOfPlains;
				}

				unit.PassiveAbilities.Add(new MasterOfPlains(unit, (float)master.MultiplierBonus));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.CounterShock))
			{
				var counterHit = definition.Abilities.CounterShock;

				if(!(counterHit.DamageBonus > 0))
				{
					if(abilityDefinition != null && abilityDefinition.CounterShock != null)
						counterHit = abilityDefinition.CounterShock;
				}

				unit.PassiveAbilities.Add(new CounterShockAbility(unit, state, counterHit.DamageBonus, counterHit.CountersPerTurn));
			}
			// Lightning is switched on by the LightningJumpChance stat, not by an ability flag. It
			// uses the unit's own LightningAttack only if that exists and has a positive
			// IgnitionChance. Otherwise it uses the config's entry.
			if (definition.LightningJumpChance > 0)
			{
				var lightningAttack = definition.Abilities.LightningAttack;

				if(lightningAttack == null || !(lightningAttack.IgnitionChance > 0))
				{
					if(abilityDefinition != null && abilityDefinition.LightningAttack != null)
					lightningAttack = abilityDefinition.LightningAttack;
				}
				// If neither source gave a LightningAttack, the unit keeps its basic attacks and
				// gets no lightning ability.
				if(lightningAttack != null)
				{
					// The lightning attack replaces one basic attack and takes its damage type. A
					// magical attack wins over a physical one. For example, a unit holding both
					// loses MagicalAttackAbility, gets Magical lightning, and keeps AttackAbility.
					// A unit with neither gets Physical lightning and loses nothing.
					var unitMagicalAttackAbility = unit.Abilities.FirstOrDefault(ab => ab is MagicalAttackAbility);
					var unitAttackAbility = unit.Abilities.FirstOrDefault(ab => ab is AttackAbility);

					DamageType ldamageType = DamageType.Physical;
					if (unitMagicalAttackAbility != null)
					{
						ldamageType = DamageType.Magical;
						unit.Abilities.Remove(unitMagicalAttackAbility);
					}
					else if (unitAttackAbility != null)
					{
						ldamageType = DamageType.Physical;
						unit.Abilities.Remove(unitAttackAbility);
					}

					// The lightning attack is placed first in the list, ahead of everything added
					// earlier.
					unit.Abilities.Insert(0, new LightningAttackAbility(unit,
					    lightningAttack.IgnitionChance,
					    lightningAttack.DamageFalloff, ldamageType));
				}
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.MonsterSlayer))
			{
				var hunter = definition.Abilities.MonsterSlayer;

				if(!(hunter.Multiplier > 0))
				{
					if(abilityDefinition != null && abilityDefinition.MonsterSlayer != null)
						hunter = abilityDefinition.MonsterSlayer;
				}

				unit.Abilities.Add(new MonsterSlayerAbility(unit, state, hunter.Multiplier, hunter.StackThreshold));
			}
			// Lock, like CripplingShot, uses BuffExpireTurns as its key value. If it is not
			// positive, the damage and attack multipliers also come from the config.
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Lock))
			{
				var locked = definition.Abilities.Lock;

				if(locked.BuffExpireTurns <= 0)
				{
					if(abilityDefinition != null && abilityDefinition.Lock != null)
					locked = abilityDefinition.Lock;
				}

				unit.Abilities.Add(new LockAbility(unit, state, locked.DamageMultiplier, locked.AttackMultiplier, locked.BuffExpireTurns));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.HealingPresence))
			{
				var healingpresence = definition.Abilities.HealingPresence;

				if(!(healingpresence.HealPercentage > 0))
				{
					if(abilityDefinition != null && abilityDefinition.HealingPresence != null)
					healingpresence = abilityDefinition.HealingPresence;
				}

				unit.PassiveAbilities.Add(new HealingPresence(unit, state, healingpresence.HealPercentage));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.TreeOfHealing))
			{
				var healingtree = definition.Abilities.TreeOfHealing;

				// The fallback is read through gameConfig.AbilitiesConfig, which is the same
				// object as abilityDefinition whenever the null check above passes.
				if(healingtree.TreeExpireTurns <= 0)
				{
					if(abilityDefinition != null && abilityDefinition.TreeOfHealing != null)
						healingtree = gameConfig.AbilitiesConfig.TreeOfHealing;
				}

				unit.Abilities.Add(new TreeOfHealingAbility(unit, state, healingtree.CastRange, healingtree.HealMultiplier, healingtree.TreeHP, healingtree.TreeExpireTurns));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Devour))
			{
				var devour = definition.Abilities.Devour;

				if(!(devour.Multiplier > 0))
				{
					if(abilityDefinition != null && abilityDefinition.Devour != null)
						devour = abilityDefinition.Devour;
				}

				unit.Abilities.Add(new DevourAbility(unit, devour.Multiplier));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Slam))
			{
				var slam = definition.Abilities.Slam;

				if(!(slam.DamageFactor > 0))
				{
					if(abilityDefinition != null && abilityDefinition.Slam != null)
					slam = abilityDefinition.Slam;
				}

				unit.Abilities.Add(new SlamAbility(unit, slam.DamageFactor, slam.RangeAroundTarget));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.DeviousStrike))
			{
				var devStrike = definition.Abilities.DeviousStrike;

				// Both overwrite factors must be positive to keep the unit's own DeviousStrike. If
				// either one is not, the config's entry replaces the whole entry, MinHPLost
				// included.
				if(!(devStrike.CritChanceOverwriteFactor > 0 && devStrike.LightningJumpChanceOverwriteFactor > 0))
				{
					if(abilityDefinition != null && abilityDefinition.DeviousStrike != null)
					devStrike = abilityDefinition.DeviousStrike;
				}

				unit.Abilities.Add(new DeviousStrikeAbility(unit, state,
				    devStrike.CritChanceOverwriteFactor,
				    devStrike.LightningJumpChanceOverwriteFactor,
				    devStrike.MinHPLost));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.Weakness))
			{
				var weakness = definition.Abilities.Weakness;

				// Same rule as DeviousStrike: both damage factors must be positive.
				// BuffExpireTurns is never checked, so it comes from whichever entry was chosen.
				if(!(weakness.InitialAttackDamageFactor > 0 && weakness.OtherAttacksDamageFactor > 0))
				{
					if(abilityDefinition != null && abilityDefinition.Weakness != null)
					weakness = abilityDefinition.Weakness;
				}

				unit.Abilities.Add(new WeaknessAbility(unit, state,
				    weakness.InitialAttackDamageFactor,
				    weakness.OtherAttacksDamageFactor, weakness.BuffExpireTurns));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.TreeOfCorruption))
			{
				var corruptiontree = definition.Abilities.TreeOfCorruption;

				if(!(corruptiontree.DamageMultiplier > 0))
				{
					if(abilityDefinition != null && abilityDefinition.TreeOfCorruption != null)
					corruptiontree = abilityDefinition.TreeOfCorruption;
				}

				unit.Abilities.Add(new TreeOfCorruptionAbility(unit, state, corruptiontree.CastRange, corruptiontree.DamageMultiplier, corruptiontree.TreeHP, corruptiontree.TreeExpireTurns));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.ThickSkin))
			{
				var skin = definition.Abilities.ThickSkin;

				if(!(skin.DamageBonus > 0))
				{
					if(abilityDefinition != null && abilityDefinition.ThickSkin != null)
						skin = abilityDefinition.ThickSkin;
				}

				unit.PassiveAbilities.Add(new ThickSkinAbility(unit, skin.DamageBonus));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.DeviousStep))
			{
				var step = definition.Abilities.DeviousStep;

				if(!(step.DamageReductionFactor > 0))
				{
					if(abilityDefinition != null && abilityDefinition.DeviousStep != null)
						step = abilityDefinition.DeviousStep;
				}

				unit.PassiveAbilities.Add(new DeviousStepAbility(unit, state, step.DamageReductionFactor, step.NumAffectedAttacksPerTurn));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.MagicalAura))
			{
				var aura = definition.Abilities.MagicalAura;

				if(!(aura.DamageReductionFactor > 0))
				{
					if(abilityDefinition != null && abilityDefinition.MagicalAura != null)
					aura = abilityDefinition.MagicalAura;
				}

				// The aura is built from the board rather than from the state.
				unit.PassiveAbilities.Add(new MagicalAuraAbility(unit, state.Board, aura.DamageReductionFactor));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.BloodFrenzy))
			{
				var blood = definition.Abilities.BloodFrenzy;

				// BloodFrenzy keys on ActivateIfBelowHP. If that value is set, DamageBonus is
				// taken as it is, even when it is zero.
				if(!(blood.ActivateIfBelowHP > 0))
				{
					if(abilityDefinition != null && abilityDefinition.BloodFrenzy != null)
						blood = abilityDefinition.BloodFrenzy;
				}

				unit.PassiveAbilities.Add(new BloodFrenzyAbility(unit, blood.ActivateIfBelowHP, blood.DamageBonus));
			}
			if (AbilitiesDefinitionExtension.Contains(definition.Abilities, AbilityTypes.TaintingPresence))
			{
				var taint = definition.Abilities.TaintingPresence;

				if(!(taint.DamageMultiplier > 0))
				{
					if(abilityDefinition != null && abilityDefinition.TaintingPresence != null)
					taint = abilityDefinition.TaintingPresence;
				}
				
				unit.PassiveAbilities.Add(new TaintingPresenceAbility(unit, state, taint.DamageMultiplier));
			}
		}


		/// <summary>
		/// Maps a view unit type to its combat class. Cavalry becomes LightCavalry, and any type
		/// not listed defaults to Guardian.
		/// </summary>
		UnitClass getClass(UnitTypes type)
		{
			switch(type)
			{
				case UnitTypes.Archer: 
					return UnitClass.Archer;
				case UnitTypes.Cavalry:
					return UnitClass.LightCavalry;
				case UnitTypes.Guardian: 
					return UnitClass.Guardian;
				case UnitTypes.Mage: 
					return UnitClass.Mage;
				case UnitTypes.Pike: 
					return UnitClass.Pike;
				case UnitTypes.Boss: 
					return UnitClass.Boss;
				case UnitTypes.Environment: 
					return UnitClass.Environment;
				default :
					return UnitClass.Guardian;	
			}
		}
		
		/// <summary>
		/// The unit's combat class comes from viewDef.Type, not from the stat definition.
		/// gameConfig is dereferenced without a check here, so unlike addAbilities this method
		/// needs a non-null config.
		/// </summary>
		public BaseUnit GetUnit(BaseHeroPlayer owner, HeroBattleState state, Board board, IUnitStats definition, IUnitViewDefinition viewDef, IBattleConfig gameConfig, GameStateEventDispatcher dispatcher)
		{
			var regUnit = new SimpleRanged(owner, null, board, definition.Movement, definition.HP, definition.Attack, definition.Range, getClass(viewDef.Type), dispatcher, definition.MovementType);
			// A fresh Stats object is filled from the definition field by field. Any field added
			// to Stats has to be copied here and in GetEnvironmentUnit as well.
			var data = new Stats();
			data.Attack = definition.Attack;
			data.CriticalHitChance = definition.CriticalHitChance;
			data.CriticalHitBonusDamage = definition.CriticalHitBonusDamage;
			data.DamageMax = definition.DamageMax;
			data.DamageMin = definition.DamageMin;
			data.Defense = definition.Defense;
			data.HP = definition.HP;
			data.Resist = definition.Resist;
			data.DecimateBonus = definition.DecimateBonus;
			data.Movement = definition.Movement;
			data.Range = definition.Range;
			data.StackSize = definition.StackSize;
			data.LightningJumpChance = definition.LightningJumpChance;
			data.LightningHitBonusDamageMax = definition.LightningHitBonusDamageMax;
			data.LightningHitBonusDamageMin = definition.LightningHitBonusDamageMin;
			// BonusesMultiplier is not taken from the definition; it always starts at 1.0.
			data.BonusesMultiplier = 1.0;
			
			var dmgSystem = new DamageSystem(data, definition.StackSize, state.RNG, getClass(viewDef.Type));
			// The min and max effectiveness multipliers come from the battle config, so every unit
			// in the battle shares the same range.
			dmgSystem.MinMultiplier = gameConfig.EffectivenessMin;
			dmgSystem.MaxMultiplier = gameConfig.EffectivenessMax;
			
			regUnit.DamageSystem = dmgSystem;
			regUnit.BaseStats = data;

			// Abilities are attached last, after stats and the damage system are in place on the
			// unit.
			addAbilities(regUnit, definition, state, gameConfig);
			
			return regUnit;
			
		}
		
		public EnvironmentUnit GetEnvironmentUnit(BaseHeroPlayer owner, HeroBattleState state, Board board, 
			IEnvironmentUnitDefinition envDef, IBattleConfig gameConfig, GameStateEventDispatcher dispatcher)
		{
			// An AllyIndex of -1 puts the unit on the environment player's side. Any other value
			// indexes state.Players directly, so it must be a valid index into that list. The
			// player chosen here and owner are passed to the constructor separately.
			var player = (envDef.AllyIndex == -1
				? state.EnvironmentPlayer
				: state.Players[envDef.AllyIndex]);
			
			// All stats come from envDef.BattleDefinition, and the class is always Environment. No
			// MovementType is passed, unlike in GetUnit.
			var regUnit = new EnvironmentUnit(player, owner, null, board, envDef.BattleDefinition.Movement, 
				envDef.BattleDefinition.HP, 
				envDef.BattleDefinition.Attack, 
				envDef.BattleDefinition.Range, 
				getClass(UnitTypes.Environment), 
				dispatcher);
			var data = new Stats();
			data.Attack = envDef.BattleDefinition.Attack;
			data.CriticalHitChance = envDef.BattleDefinition.CriticalHitChance;
			data.CriticalHitBonusDamage = envDef.BattleDefinition.CriticalHitBonusDamage;
			data.DamageMax = envDef.BattleDefinition.DamageMax;
			data.DamageMin = envDef.BattleDefinition.DamageMin;
			data.Defense = envDef.BattleDefinition.Defense;
			data.HP = envDef.BattleDefinition.HP;
			data.Resist = envDef.BattleDefinition.Resist;
			data.DecimateBonus = envDef.BattleDefinition.DecimateBonus;
			data.Movement = envDef.BattleDefinition.Movement;
			data.Range = envDef.BattleDefinition.Range;
			data.StackSize = envDef.BattleDefinition.StackSize;
			data.LightningJumpChance = envDef.BattleDefinition.LightningJumpChance;
			data.LightningHitBonusDamageMax = envDef.BattleDefinition.LightningHitBonusDamageMax;
			data.LightningHitBonusDamageMin = envDef.BattleDefinition.LightningHitBonusDamageMin;
			data.BonusesMultiplier = 1.0;
			
			// The stack size and class match the constructor above, so the damage system and the
			// unit agree.
			var dmgSystem = new DamageSystem(data, envDef.BattleDefinition.StackSize, state.RNG, getClass(UnitTypes.Environment));
			dmgSystem.MinMultiplier = gameConfig.EffectivenessMin;
			dmgSystem.MaxMultiplier = gameConfig.EffectivenessMax;
			
			regUnit.DamageSystem = dmgSystem;
			regUnit.BaseStats = data;
			
			// The unit passed here really is an EnvironmentUnit, so the cast in the Mortar branch
			// succeeds for these units.
			addAbilities(regUnit, envDef.BattleDefinition, state, gameConfig);
			
			return regUnit;
			
		}
	}
}
