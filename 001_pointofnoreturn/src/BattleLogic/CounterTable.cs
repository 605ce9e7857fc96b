/*
 * Records which unit class counters which, as a 6x6 boolean matrix indexed by UnitClass values and
 * built on first use. Counters looks up one pair; CounterList walks the row for a class and yields
 * every class it counters.
 */
using System.Collections.Generic;

namespace BattleLogic
{
	public static class CounterTable
	{
		private static bool[,] table = null;

		private static void InitializeTable()
		{
			// Only the listed pairs are true, and the relation is not symmetric: Knight counters
			// Archer, but Archer does not counter Knight.
			table = new bool[6,6];
			table[(int)UnitClass.Knight,(int)UnitClass.Archer] = true;
			table[(int)UnitClass.Archer,(int)UnitClass.Demon] = true;
			table[(int)UnitClass.Archer,(int)UnitClass.Sirene] = true;
			table[(int)UnitClass.Archer,(int)UnitClass.Griffin] = true;
			table[(int)UnitClass.Demon,(int)UnitClass.Knight] = true;
			table[(int)UnitClass.Demon, (int)UnitClass.Sirene] = true;
			table[(int)UnitClass.Sirene, (int)UnitClass.Knight] = true;
			table[(int)UnitClass.Sirene, (int)UnitClass.Griffin] = true;
			table[(int)UnitClass.Griffin, (int)UnitClass.Knight] = true;
			table[(int)UnitClass.Griffin, (int)UnitClass.Demon] = true;
		}

		public static IEnumerable<UnitClass> CounterList(this UnitClass a)
		{
			// Both public methods build the table on first use.
			if (table == null)
			{
				InitializeTable();
			}
			// Steps from UnitClass.Archer up to the table size, casting through int to advance the
			// enum.
			for(UnitClass i = UnitClass.Archer; (int)i < table.GetLength(0); i = (UnitClass)((int)i + 1))
			{
				if (a.Counters(i))
				{
					yield return i;
				}
			}
		}

		public static bool Counters(this UnitClass a, UnitClass b)
		{
			if (table == null)
			{
				InitializeTable();
			}
			return table[(int)a,(int)b];
		}
	}
}
