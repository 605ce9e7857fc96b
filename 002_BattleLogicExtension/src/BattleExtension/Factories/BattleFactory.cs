/*
 * Builds the pieces of a battle from definitions: the board, with bridge and tower tiles wired to
 * their neighbours; the players, by type; and the units, with their stats, damage systems and
 * abilities. GetBoard creates every tile through TileFactory before ConnectTiles wraps the special
 * ones. GetUnit maps a definition's stats into a SimpleRanged unit, its Stats and its
 * DamageSystem, then rebuilds its abilities through addAbilities.
 */
using System;

using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Players;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic.Interface;

namespace BattleExtension.Factories
{
    /// Responsible for creating the battle environment -
    /// Players, board, units.
	public class BattleFactory : IBattleFactory
	{
        public BattleFactory()
		{
		}

        public Board GetBoard(IBoardDefinition board, IBattleConfig gameConfig, HeroBattleState state)
        {
            TileFactory tileFactory = new TileFactory(board, gameConfig, state);
            // The tiles must exist before ConnectTiles runs, because the bridge and tower wrappers
            // take the existing tile from the board.
            Board result = new Board(board.Width, board.Height, tileFactory);
            ConnectTiles(result, board);
            return result;
        }

        /// <summary>
        /// Walks every cell of the definition. A bridge or tower cell has its board entry replaced
        /// by a wrapper around the original tile and then gets connections based on its rotation.
        /// Other tile types stay as TileFactory made them.
        /// </summary>
        private void ConnectTiles(Board result, IBoardDefinition def)
        {
            for (int x = 0; x < def.Width; x++)
            {
                for (int y = 0; y < def.Height; y++)
                {
                    // The definition's Tiles array is indexed [x, y] and must cover Width by
                    // Height.
                    if(def.Tiles[x, y].Type == TileTypes.Bridge)
                    {
                        var bridgeTile = new BridgeTile(result.TileAt(x, y));
                        result.Positions[x, y] = bridgeTile;
                        AddBridgeConnectivity(bridgeTile, def.Tiles[x, y]);
                    }
                    else if(def.Tiles[x, y].Type == TileTypes.Tower)
                    {
                        var towerTile = new TowerTile(result.TileAt(x, y));
                        result.Positions[x, y] = towerTile;
                        AddTowerConnectivity(towerTile, def.Tiles[x, y]);
                    }
                }
            }
        }

        /// <summary>
        /// A tower connects to the single neighbour its rotation faces; for example, TopLeft gives
        /// NorthWest. A rotation with no case here adds no connection.
        /// </summary>
        private ITile AddTowerConnectivity(TowerTile towerTile, ITileDefinition towerDefinition)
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
            }
            return towerTile;
        }

        /// <summary>
        /// A bridge links the two opposite neighbours along its axis, so opposite rotations such as
        /// Top and Bottom give the same North-South pair. A rotation with no case here adds no
        /// connection.
        /// </summary>
        private ITile AddBridgeConnectivity(BridgeTile bridgeTile, ITileDefinition bridgeDefinition)
        {
            switch (bridgeDefinition.Rotation)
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
            }
            return bridgeTile;
        }

        /// <summary>
        /// Creates a player for the given type. battleDef is read only for the seed of the
        /// FastGreedyAI variants, and unknown types fall back to Human.
        /// </summary>
        public BaseHeroPlayer GetPlayer(PlayerTypes type, IBattleDefinition battleDef)
		{
            BaseHeroPlayer result;
            switch (type)
			{
				case PlayerTypes.Human:
					result = new Human();
					break;
				case PlayerTypes.StupidAI:
					result = new StupidAIExample();
					break;
				case PlayerTypes.FastGreedyAI:
					result = new FastGreedyAI();
					(result as FastGreedyAI).SetSeed(battleDef.Seed);
					break;
				case PlayerTypes.AntiMagesAI:
					// The same AI, but with attack rules built on a Mage class preference; the
					// next case uses RangedPreference instead.
					result = new FastGreedyAI(new AttackRules(new ClassPreference(UnitClass.Mage)));
					(result as FastGreedyAI).SetSeed(battleDef.Seed);
					break;
				case PlayerTypes.AntiRangedAI:
					result = new FastGreedyAI(new AttackRules(new RangedPreference()));
					(result as FastGreedyAI).SetSeed(battleDef.Seed);
					break;
				case PlayerTypes.DamagePreventionAI:
					result = new DamagePreventionAI();
					break;
				case PlayerTypes.AggressiveAI:
					result = new RandomAggressiveAI();
					break;
				case PlayerTypes.MCTS:
					result = new BattleLogic.Players.MCTS.AggressiveMCTS();
					break;
				case PlayerTypes.Replay:
					result = new Replay();
					break;
				case PlayerTypes.Networked:
					result = new NetworkedPlayer();
					break;
				default:
					result = new Human();
					break;
			}
            return result;
        }

        /// <summary>
        /// Rebuilds the unit's ability list from definition.Abilities, which must be non-null. Each
        /// new ability is inserted at index 0, so the final order is reversed: [PhysicalAttack,
        /// PushBack] becomes [PushBack, AttackAbility].
        /// </summary>
        public void addAbilities(SimpleRanged unit, IUnitStats definition, HeroBattleState state)
        {
            unit.Abilities.Clear();

            foreach (var ability in definition.Abilities)
            {
                IAbility newAbility = null;

                if (ability == AbilityTypes.PushBack)
                {
                    newAbility = new PushBack(unit);
                }
                else if (ability == AbilityTypes.LanceDance)
                {
                    newAbility = new LanceDance(unit);
                }
                else if (ability == AbilityTypes.PhysicalAttack)
                {
                    newAbility = new AttackAbility(unit);
                }
                else if (ability == AbilityTypes.MagicalAttack)
                {
                    newAbility = new MagicalAttackAbility(unit);
                }
                else if (ability == AbilityTypes.Nova)
                {
                    newAbility = new Nova(unit, state);
                }
                else if (ability == AbilityTypes.RainOfFire)
                {
                    newAbility = new RainOfFire(unit, state);
                }
                else if (ability == AbilityTypes.BattlefieldControl)
                {
                    // ZoneOfControl is built from the unit and the board but is not assigned to
                    // newAbility, so the list gets no entry for it.
                    new ZoneOfControl(unit, state.Board);
                }
                else if (ability == AbilityTypes.Retribution)
                {
                    newAbility = new Retribution(unit);
                }

                // Ability types with no case leave newAbility null and are skipped.
                if (newAbility != null)
                {
                    unit.Abilities.Insert(0, newAbility);
                }
            }
        }

        /// <summary>
        /// Warrior, Undefined and any other unlisted type fall to the default Guardian class.
        /// Archer maps to Ranged and Cavalry maps to LightCavalry.
        /// </summary>
        UnitClass getClass(UnitTypes type)
        {
            switch (type)
            {
                case UnitTypes.Archer:
                    return UnitClass.Ranged;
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
                default:
                    return UnitClass.Guardian;
            }
        }

        public BaseUnit GetUnit(BaseHeroPlayer owner, HeroBattleState state, Board board, IUnitStats definition, IUnitViewDefinition viewDef, IBattleConfig gameConfig, GameStateEventDispatcher dispatcher)
        {
            // The owner, board, movement, HP, attack, range and class go to the unit constructor;
            // the second argument is passed as null.
            var unit = new SimpleRanged(owner, null, board, 
                definition.Movement, 
                definition.HP, 
                definition.Attack, 
                definition.Range, 
                getClass(viewDef.Type), dispatcher);

            // Stats carries only the combat values. Movement, range and stack size are not copied
            // into it; the stack size goes to the DamageSystem instead.
            var newStats = new Stats();
            newStats.Attack = definition.Attack;
            newStats.CriticalHitChance = definition.CriticalHitChance;
            newStats.CriticalHitBonusDamage = definition.CriticalHitBonusDamage;
            newStats.DamageMax = definition.DamageMax;
            newStats.DamageMin = definition.DamageMin;
            newStats.Defense = definition.Defense;
            newStats.HP = definition.HP;
            newStats.Resist = definition.Resist;
            newStats.DecimateBonus = definition.DecimateBonus;


			// The DamageSystem receives the battle state's RNG and the same class as the unit.
			unit.DamageSystem = new DamageSystem(newStats, definition.StackSize, state.RNG, getClass(viewDef.Type));
            // The min and max multipliers are taken from the battle config.
            unit.DamageSystem.MinMultiplier = gameConfig.EffectivenessMin;
            unit.DamageSystem.MaxMultiplier = gameConfig.EffectivenessMax;
            unit.UnitStats = newStats;
            // Runs last and replaces whatever abilities the unit started with.
            addAbilities(unit, definition, state);
            return unit;
        }
    }
}
