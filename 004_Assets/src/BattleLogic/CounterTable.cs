/*
 * Holds a lazily built square lookup of which unit class counters which, indexed by the integer
 * values of UnitClass, and exposes it through two extension methods. Relations are one-way: Archer
 * counters Cavalry but Cavalry does not counter Archer. Guardian has no entry, so it neither
 * counters nor is countered.
 */
using System;
using System.Collections.Generic;

namespace BattleLogic
{
    public static class CounterTable
    {
        private static bool[,] table;

        private static void InitializeTable()
        {
            // Sizing by the count of enum names means every UnitClass value must lie between zero
            // and that count minus one, or the casts below index out of range.
            var numberOfClasses = Enum.GetNames(typeof(UnitClass)).Length;
            table = new bool[numberOfClasses, numberOfClasses];

            // Archer class counters
            table[(int)UnitClass.Archer, (int)UnitClass.Cavalry] = true;

            // Cavalry class counters
            table[(int)UnitClass.Cavalry, (int)UnitClass.Control] = true;
            table[(int)UnitClass.Cavalry, (int)UnitClass.Dragon] = true;
            table[(int)UnitClass.Cavalry, (int)UnitClass.Pike] = true;

            // Control class counters
            table[(int)UnitClass.Control, (int)UnitClass.Archer] = true;
            table[(int)UnitClass.Control, (int)UnitClass.Dragon] = true;

            // Dragon class counters
            table[(int)UnitClass.Dragon, (int)UnitClass.Archer] = true;
            table[(int)UnitClass.Dragon, (int)UnitClass.Pike] = true;

            // Pike class counters
            table[(int)UnitClass.Pike, (int)UnitClass.Archer] = true;
            table[(int)UnitClass.Pike, (int)UnitClass.Control] = true;
        }

        public static IEnumerable<UnitClass> CounterList(this UnitClass a)
        {
            if (table == null)
            {
                InitializeTable();
            }
            // Walks every value from Archer up to the table size, so classes come back in
            // ascending enum order.
            for (var b = UnitClass.Archer; b < (UnitClass) table.GetLength(0); b++)
            {
                if (a.Counters(b)) yield return b;
            }
        }

        public static bool Counters(this UnitClass a, UnitClass b)
        {
            // Either public entry point builds the table on first use, and later lookups reuse it.
            if (table == null)
            {
            	InitializeTable();
            }
            return table[(int)a, (int)b];
        }
    }
}
