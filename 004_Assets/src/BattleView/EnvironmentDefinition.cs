/*
 * Plain environment definition whose unit list is set directly in code rather than taken from
 * scene components.
 */
using System.Collections.Generic;
using BattleExtension.Configuration;

namespace BattleView
{
    public class EnvironmentDefinition : IEnvironmentDefinition
    {
        public IEnumerable<IEnvironmentUnitDefinition> Units { get; set; }
    }
}
