/*
 * Top-level description of one battle, bundling players, environment, board, tuning config,
 * winning condition and an integer Seed.
 */
using BattleExtension.Enumerations;
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
	public interface IBattleDefinition
	{
		WinningConditionTypes WinningCondition { get; }

		IEnumerable<IPlayerDefinition> Players { get; }

		IEnvironmentDefinition Environment { get; }

		IBoardDefinition Board { get; }

		IBattleConfig BattleConfig { get; }

		int Seed { get; }
	}
}
