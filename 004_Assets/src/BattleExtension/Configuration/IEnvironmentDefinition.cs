/*
 * Environment of a battle, given as a sequence of environment unit definitions.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
	public interface IEnvironmentDefinition
	{
		IEnumerable<IEnvironmentUnitDefinition> Units { get; }
	}
}
