/*
 * Scales a stat by a per-level factor. With table 1.0, 1.5, 2.0, level 2 multiplies by 1.5, while
 * level 0 or 4 returns the value unchanged.
 */
using System;
using BattleExtension;
using System.Linq;

namespace BattleExtension.Factories
{
	
	public class LevelTableScaler : ILevelScaleFunction
	{
		private double[] levelTable;
		
		public LevelTableScaler (double[] _levelTable)
		{
			levelTable = _levelTable;
		}
		
		public double Apply (double statValue, int level)
		{
			if (level < 1 || level > levelTable.Count ())
			{
				return statValue;
			}
			
			return statValue * levelTable [level - 1];
		}
	}
}
