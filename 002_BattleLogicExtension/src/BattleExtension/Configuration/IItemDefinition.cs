/*
 * An item with a level and stat modifiers, plus Apply overloads that take unit stats or view data
 * and return the result.
 */
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
    public interface IItemDefinition
    {
        int Level { get; }

        IEnumerable<IStatModifier> StatModifiers { get; }

        IUnitStats Apply(IUnitStats stats);

        IUnitViewDefinition Apply(IUnitViewDefinition view);
    }
}
