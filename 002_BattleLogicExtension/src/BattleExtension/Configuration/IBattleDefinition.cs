/*
 * The read-only setup of one battle: its winning condition, the players, the board, the tuning
 * config and an integer seed.
 */
using System.Collections.Generic;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    public interface IBattleDefinition
    {
        WinningConditionTypes WinningCondition { get; }

        IEnumerable<IPlayerDefinition> Players { get; }

        IBoardDefinition Board { get; }

        IBattleConfig BattleConfig { get; }

        int Seed { get; }
    } // Interface IBattleDefinition
} // BattleExtension.Configuration namespace
