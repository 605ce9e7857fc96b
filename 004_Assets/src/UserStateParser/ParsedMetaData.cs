/*
 * Holds user metadata: last login and update times, counters, and battle counts keyed by a mode
 * string. Each property looks up one fixed key and returns win, lose and surrender totals. A
 * missing key yields a fresh all-zero ParsedBattleData, so reads never return null. battleCount
 * itself must be set, because every property dereferences it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UserStateParser
{
    public class ParsedMetaData
    {
        public Int32 lastLogin;
        public Int32 lastUpdate;
        public Dictionary<string, ParsedBattleData> battleCount;
        public Dictionary<string, int> counters;

        /// <summary>
        /// Looks up "Bandits". The zero fallback is a new object not stored in battleCount, so
        /// changes made to it are lost.
        /// </summary>
        public ParsedBattleData Bandits
        {
            get
            {
                ParsedBattleData bandits = null;
                if (battleCount.TryGetValue("Bandits", out bandits))
                {
                    return bandits;
                }
                return new ParsedBattleData();
            }
        }

        public ParsedBattleData PVE
        {
            get
            {
                ParsedBattleData pve = null;
                if (battleCount.TryGetValue("PVE", out pve))
                {
                    return pve;
                }
                return new ParsedBattleData();
            }
        }

        public ParsedBattleData PVP
        {
            get
            {
                ParsedBattleData pvp = null;
                if (battleCount.TryGetValue("PVP", out pvp))
                {
                    return pvp;
                }
                return new ParsedBattleData();
            }
        }
        /// <summary>
        /// Same lookup pattern for the "C01" key.
        /// </summary>
        public ParsedBattleData C01
        {
            get
            {
                ParsedBattleData c01 = null;
                if (battleCount.TryGetValue("C01", out c01))
                {
                    return c01;
                }
                return new ParsedBattleData();
            }
        }
    }

    public class ParsedBattleData
    {
        public Int32 win;
        public Int32 lose;
        public Int32 surrender;
    }
}
