/*
 * Defines the plain data shapes of a replay file. The recorder fills them from live battle
 * definitions and actions and serializes them to JSON, and the reproducer reads them back. A
 * Records object is the whole file: the battle definition copied field by field into record types,
 * the list of unit placements, and the inherited list of action entries. Each action entry pairs a
 * type tag with the action's own JSON text, and a sequence entry holds a further list of such
 * entries, so sequences nest JSON strings inside JSON strings. The parameterless constructors let
 * JsonMapper.ToObject build each type when a replay is loaded.
 */
using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;

namespace BattleExtension.Replays
{
    /// <summary>
    /// Common base of the per-action payloads, so the recorder can serialize any of them through
    /// one Record-typed method.
    /// </summary>
    public abstract class Record
    {
        protected Record() {}
    }

    /// <summary>
    /// Root of a replay file; the action list comes from ActionRecords, while Definition stays null
    /// until the recorder's Initialize sets it.
    /// </summary>
    public class Records : ActionRecords
    {
        public DefinitionRecord Definition;
        public List<PlacementRecord> Placements;

        public Records()
        {
            Placements = new List<PlacementRecord>();
        }
    }

    public class ActionRecords
    {
        public List<ActionRecord> Records;

        public ActionRecords()
        {
            Records = new List<ActionRecord>();
        }

        /// <summary>
        /// Appends in call order, so the list keeps the order in which actions were recorded, which
        /// is the order Play hands them back.
        /// </summary>
        public void AddRecord(string type, string record)
        {
            Records.Add(new ActionRecord(type, record));
        }
    }

    public class ActionRecord
    {
        /// <summary>
        /// Type holds a tag such as "move" or "sequence" that selects which record class Action is
        /// parsed into; Action is that record serialized to JSON text.
        /// </summary>
        public string Type;
        public string Action;

        public ActionRecord() { }

        public ActionRecord(string type, string action)
        {
            Type = type;
            Action = action;
        }
    }

    public class BattleConfigRecord
    {
        public double EffectivenessMax;
        public double EffectivenessDefenseFactor;
        public double DecimationFactor;
        public double EffectivenessMin;
        public double EffectivenessAttackFactor;
        public double AttackModifierUnitStandingLower;
        public double AttackModifierUnitStandingHigher;
        public double VillageHealBonus;
        public double ForestDamageReduction;
        public double SwampDamageFactor;

        public BattleConfigRecord() {}

        public BattleConfigRecord(IBattleConfig config)
        {
            // With no config, every factor is left at 0.0.
            if (config == null)
            {
                return;
            }

            EffectivenessMax = config.EffectivenessMax;
            EffectivenessDefenseFactor = config.EffectivenessDefenseFactor;
            // Several fields are stored under names that differ from the config's:
            // DecimationFactor comes from DecimateFactor, and the two standing modifiers come from
            // TileLowGroundBonus and TileHighGroundBonus.
            DecimationFactor = config.DecimateFactor;
            EffectivenessMin = config.EffectivenessMin;
            EffectivenessAttackFactor = config.EffectivenessAttackFactor;
            AttackModifierUnitStandingLower = config.TileLowGroundBonus;
            AttackModifierUnitStandingHigher = config.TileHighGroundBonus;
            VillageHealBonus = config.VillageHealBonus;
            ForestDamageReduction = config.ForestDamageReduction;
            SwampDamageFactor = config.SwampDamageFactor;
        }
    }

    public class TileRecord
    {
        public int Id;
        public TileTypes Type;
        public int Height;
        public TileRotation Rotation;
        public double Bonus;

        public TileRecord() { }

        public TileRecord(ITileDefinition tile)
        {
            Id = tile.TileId;
            Type = tile.Type;
            Height = tile.Height;
            Rotation = tile.Rotation;
            Bonus = tile.Bonus;
        }
    }

    public class PlayerRecord
    {
        public PlayerTypes Type;
        public PlacementTypes Placement;
        public List<UnitRecord> Units;

        public PlayerRecord() { }

        public PlayerRecord(IPlayerDefinition playerDefinition)
        {
            Type = playerDefinition.Type;
            Placement = playerDefinition.Placement;

            Units = new List<UnitRecord>();

            // One UnitRecord per unit definition, in the definition's order.
            foreach (var uDef in playerDefinition.Units)
            {
                Units.Add(new UnitRecord(uDef));
            }
        }
    }

    public class UnitRecord
    {
        public  StatsRecord Stats;
        public UnitViewDefinition View;
        public int X;
        public int Y;

        public UnitRecord() { }

        public UnitRecord(IUnitDefinition unitDefinition)
        {
            X = unitDefinition.X;
            Y = unitDefinition.Y;

            View = new UnitViewDefinition(unitDefinition.ViewDefinition);
            Stats = new StatsRecord(unitDefinition.BattleDefinition);

        }
    }

    public class StatsRecord
    {
        public int Movement;
        public int Range;
        public int StackSize;
        public int Attack;
        public int HP;
        public int DamageMin;
        public int DamageMax;
        public int Defense;
        public int Resist;
        public int CriticalHitBonusDamage;
        public double CriticalHitChance;
        public double DecimateBonus;

        public AbilitiesDefinition Abilities;

        public StatsRecord()
        {
            // Abilities is created here as well, so it is non-null after either constructor.
            Abilities = new AbilitiesDefinition();
        }

        public StatsRecord(IUnitStats stats)
        {
            Movement = stats.Movement;
            Range = stats.Range;
            StackSize = stats.StackSize;
            Attack = stats.Attack;
            HP = stats.HP;
            DamageMax = stats.DamageMax;
            DamageMin = stats.DamageMin;
            Defense = stats.Defense;
            Resist = stats.Resist;
            CriticalHitChance = stats.CriticalHitChance;
            CriticalHitBonusDamage = stats.CriticalHitBonusDamage;
            DecimateBonus = stats.DecimateBonus;

            // A missing ability set is stored as an empty AbilitiesDefinition rather than null.
            if (stats.Abilities != null)
            {
                Abilities = new AbilitiesDefinition(stats.Abilities);
            }
            else
            {

                Abilities = new AbilitiesDefinition();
            }
        }
    }

    public class SpawnRecord
    {
        public int Player;
        public int X;
        public int Y;
        public int Spawn;

        public SpawnRecord() { }

        public SpawnRecord(ISpawnData spawn)
        {
            Player = spawn.Player;
            X = spawn.X;
            Y = spawn.Y;
            // Spawn stores the spawn data's Index.
            Spawn = spawn.Index;
        }
    }

    public class BoardRecord
    {
        public int Width;
        public int Height;
        public TileRecord[] Tiles;
        public List<SpawnRecord> SpawnData;

        public BoardRecord() { }

        public BoardRecord(IBoardDefinition board)
        {
            // Width and Height are copied as given; the tile array is sized from the tile grid's
            // own dimensions instead.
            Height = board.Height;
            Width = board.Width;

            SpawnData = new List<SpawnRecord>();
            foreach (var sData in board.SpawnData)
            {
                SpawnData.Add(new SpawnRecord(sData));
            }

            // Flattens the 2D grid with x as the outer loop, so tile [x, y] lands at index x *
            // GetLength(1) + y. For a 3 by 2 grid, tile [1, 1] goes to 1 * 2 + 1 = 3. A reader
            // must use the inner dimension to rebuild the grid.
            Tiles = new TileRecord[board.Tiles.GetLength(0) * board.Tiles.GetLength(1)];

            int i = 0;
            for (int x = 0; x < board.Tiles.GetLength(0); x++)
            {
                for (int y = 0; y < board.Tiles.GetLength(1); y++)
                {
                    Tiles[i] = new TileRecord(board.Tiles[x, y]);
                    i++;
                }
            }
        }
    }

    public class DefinitionRecord
    {
        public int Seed;
        public string Map;
        public BattleConfigRecord Battle;
        public BoardRecord Board;
        public WinningConditionTypes Condition;
        public List<PlayerRecord> Players;

        public DefinitionRecord() { }

        public DefinitionRecord(IBattleDefinition definition, string mapName)
        {
            Seed = definition.Seed;
            Battle = new BattleConfigRecord(definition.BattleConfig);
            Board = new BoardRecord(definition.Board);
            Condition = definition.WinningCondition;

            // The map name comes from the caller, not from the definition.
            Map = mapName;

            Players = new List<PlayerRecord>();
            foreach (var player in definition.Players)
            {
                Players.Add(new PlayerRecord(player));
            }
        }
    }

    /// <summary>
    /// Position of a placed unit as read from its current tile, plus the name and player index
    /// passed to the recorder.
    /// </summary>
    public class PlacementRecord : Record
    {
        public string UnitName;
        public int PlayerIndex;
        public int X;
        public int Y;

        public PlacementRecord() { }
    }

    /// <summary>
    /// From is the unit's tile when the move is recorded; the reproducer finds the moving unit by
    /// these coordinates and the destination tile by To.
    /// </summary>
    public class MoveRecord : Record
    {
        public int FromX;
        public int FromY;
        public int ToX;
        public int ToY;

        public MoveRecord() { }
    }

    /// <summary>
    /// Source locates the unit that owns the sequence; Records holds its inner actions as nested
    /// tagged entries, which may include further sequences.
    /// </summary>
    public class SequenceRecord : Record
    {
        public int SourceX;
        public int SourceY;
        public ActionRecords Records;

        public SequenceRecord()
        {
            Records = new ActionRecords();
        }
    }

    /// <summary>
    /// Shared by plain attacks and abilities. AbilityId is "magical" or "physical" for attacks and
    /// "rain", "lance", "nova" or "push" for abilities, and it stays null for any other ability.
    /// </summary>
    public class AttackRecord : Record
    {
        public string AbilityId;
        public int CasterX;
        public int CasterY;
        public int TargetX;
        public int TargetY;

        public AttackRecord() { }
    }
}
