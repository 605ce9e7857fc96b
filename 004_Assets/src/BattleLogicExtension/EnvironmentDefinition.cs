/*
 * Holds the environment units built by EnvironmentFactory.GetEnvironment as a settable sequence
 * with no checks.
 */
using BattleExtension.Configuration;
using System.Collections.Generic;

namespace BattleLogicExtension
{
    public class EnvironmentDefinition : IEnvironmentDefinition
    {
        public EnvironmentDefinition ()
        {
        }

        public IEnumerable<IEnvironmentUnitDefinition> Units {
            get;
            set;
        }
    }
}
