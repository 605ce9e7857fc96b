/*
 * A unit definition that also carries a sequence of item definitions.
 */
using System.Collections.Generic;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    public interface IRegimentDefinition : IUnitDefinition
    {
        IEnumerable<IItemDefinition> Items { get; }
    }
}
