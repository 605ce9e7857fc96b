/*
 * Pairs a unit's battle stats with its view data. The parameterless constructor fills both with
 * new empty objects; the other stores the given references without copying, so later changes to
 * those objects show through.
 */
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
namespace BattleExtension.Configuration
{
	public class UnitDefinition : IUnitDefinition
	{
		public UnitDefinition ()
		{
			this.BattleDefinition = new UnitStats ();
			this.ViewDefinition = new UnitViewDefinition ();
		}

		public UnitDefinition(IUnitStats battleDefinition, IUnitViewDefinition viewDefinition)
		{
			BattleDefinition = battleDefinition;
			ViewDefinition = viewDefinition;
		}

		public IUnitStats BattleDefinition {
			get;
			set;
		}
		
		public IUnitViewDefinition ViewDefinition {
			get;
			set;
		}
		
		public int X {
			get;
			set;
		}
		
		public int Y {
			get;
			set;
		}
	}
}
