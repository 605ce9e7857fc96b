/*
 * Describes a unit placed in the environment: its stats, its view definition, an ally index and an
 * X/Y position.
 */
namespace BattleExtension.Configuration
{

    public class EnvironmentUnitDefinition : IEnvironmentUnitDefinition
    {
        public EnvironmentUnitDefinition()
        {
        }

        /// <summary>
        /// X and Y are not constructor parameters, so they stay 0 until they are assigned.
        /// </summary>
        public EnvironmentUnitDefinition(int allyIndex, IUnitStats battleDef, IEnvironmentViewDefinition viewDef)
        {
            AllyIndex = allyIndex;
            BattleDefinition = battleDef;
            ViewDefinition = viewDef;
        }

        public IUnitStats BattleDefinition { get; set; }

        public IEnvironmentViewDefinition ViewDefinition { get; set; }

        public int AllyIndex { get; set; }

        public int X { get; set; }

        public int Y { get; set; }
    }
}
