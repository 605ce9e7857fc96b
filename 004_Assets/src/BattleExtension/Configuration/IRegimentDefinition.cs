/*
 * Unit definition extended with item definitions, whose Apply overloads match IUnitDefinition's
 * stats and view types.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
	public interface IRegimentDefinition : IUnitDefinition
	{
		IEnumerable<IItemDefinition> Items { get; }
	}
}
