/*
 * Turns named tables of per-level multipliers into scale functions. ScalarTableJsonParser parses
 * an array of tables, keys each one by its name and wraps its multiplier array in a
 * LevelTableScaler. Callers fetch a function by name, with the entry named None as the fallback,
 * and apply it to a stat at a given level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtension
{
	namespace Configuration
	{
		public class LevelTableScaler : ILevelScaleFunction
		{
			public LevelTableScaler ( double[] _levelTable )
			{
				levelTable = _levelTable;
			}

			#region ILevelScaleFunction implementation

			/// <summary>
			/// Levels are 1-based: level 3 with the table {1.0, 1.2, 1.5} multiplies by 1.5, so 40
			/// becomes 60. A level below 1 or past the end of the table returns the stat unscaled.
			/// </summary>
			public double Apply ( double statValue, int level )
			{
				if( level < 1 || level > levelTable.Count() )
				{
					return statValue;
				}

				return statValue*levelTable [ level-1 ];
			}

			#endregion

			private double[] levelTable;
		}
		
		public class ScalarTableJsonParser : IScalarFactory
		{
			public ScalarTableJsonParser ( string scalarTableJson ) 
				: this(Alsanor.LitJSON.JsonMapper.ToObject<ParsedScalarTable[]>(scalarTableJson))
			{
			}

			//----------------------------------------------------------
			public ScalarTableJsonParser ( IEnumerable < ParsedScalarTable > parsedScalarTable )
			{
				// Two tables with the same name make ToDictionary throw.
				scaleFunctions = parsedScalarTable.ToDictionary ( 
					( ParsedScalarTable table ) =>
					{
						return table.scalarMapName;
					},
					( ParsedScalarTable table ) =>
					{
						return new LevelTableScaler ( table.scalarLvl ) as ILevelScaleFunction;
					}
				);
			}

			//----------------------------------------------------------
			public ILevelScaleFunction getScaleFunctionNamed ( string name )
			{
				// A null or unknown name falls back to the None entry. The data must include a
				// table named None, or this lookup throws KeyNotFoundException.
				return scaleFunctions [ ( name == null || !scaleFunctions.ContainsKey(name) ) ? scaleNone : name ];
			}

			private const string scaleNone = "None";

			private Dictionary< string, ILevelScaleFunction > scaleFunctions;
		}
	}
}
