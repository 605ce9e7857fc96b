/*
 * Builds named level-scaling tables from JSON, one LevelTableScaler per table name; a duplicate
 * name throws ArgumentException.
 */
using BattleExtension;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtension.Factories
{
	public class ScalarTableJsonParser : IScalarFactory
	{
		private Dictionary<string, ILevelScaleFunction> scaleFunctions;
		
		public ScalarTableJsonParser (string scalarTableJson) : 
			this(LitJsonBL.JsonMapper.ToObject<ParsedScalarTable[]>(scalarTableJson))
		{
		}
		
		public ScalarTableJsonParser (IEnumerable<ParsedScalarTable> parsedScalarTable)
		{
			scaleFunctions = parsedScalarTable.ToDictionary(
				table => table.scalarMapName, 
				table => new LevelTableScaler(table.scalarLvl) as ILevelScaleFunction
				);
		}

		public ILevelScaleFunction getScaleFunctionNamed (string name)
		{
			// A null or unknown name falls back to the table named None; if that table is absent,
			// the lookup throws KeyNotFoundException.
			return scaleFunctions[(name != null && scaleFunctions.ContainsKey (name)) ? name : "None"]; 
		}
	}
}
