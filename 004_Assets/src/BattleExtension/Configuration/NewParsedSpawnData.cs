/*
 * Holds one spawn point from JSON; BoardJsonParser maps Col to X and Row to Y.
 */
using System;

namespace BattleExtension.Configuration
{
    public class NewParsedSpawnData
    {
        public int Col;
        public int Index;
        public int Player;
        public int Row;

        public NewParsedSpawnData ()
        {
        }
    }
}
