/*
 * Pairs a unit's battle stats with its view definition, plus an X/Y position.
 */
namespace BattleExtension.Configuration
{

    public class UnitDefinition : IUnitDefinition
    {
        /// <summary>
        /// Creates fresh default stats and view objects, so neither property starts null.
        /// UnitTemplateJsonParser returns this form when a lookup misses.
        /// </summary>
        public UnitDefinition()
        {
            BattleDefinition = new UnitStats();
            ViewDefinition = new UnitViewDefinition();
        }

        public UnitDefinition(IUnitStats battleDefinition, IUnitViewDefinition viewDefinition)
        {
            BattleDefinition = battleDefinition;
            ViewDefinition = viewDefinition;
        }

        public IUnitStats BattleDefinition { get; set; }

        public IUnitViewDefinition ViewDefinition { get; set; }

        public int X { get; set; }

        public int Y { get; set; }
    }
}
