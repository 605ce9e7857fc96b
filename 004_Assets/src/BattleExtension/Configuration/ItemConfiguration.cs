/*
 * Describes one equipped item at a given level and applies it to a unit. Stat bonuses are added
 * key by key from the list entry for that level. The item's art ids replace the armor or weapon
 * art on a copy of the view, chosen by an exact, case-sensitive match on the slot string.
 */
using System;
using BattleExtension.Enumerations;
using System.Collections.Generic;
using HeroLinq;

namespace BattleExtension.Configuration
{
    public class ItemConfiguration : IItemDefinition
    {
        string slot;
        int artId;
        string artCategoryId;

        List<IUnitStats> stats;

        public ItemConfiguration(int level, string _slot, int _artId, string _artCategoryId, List<IUnitStats> _stats)
        {
            slot = _slot;
            artId = _artId;
            artCategoryId = _artCategoryId;
            Level = level;
            stats = _stats;
        }

        public int Level { get; set; }

        public IUnitStats Apply (IUnitStats statsToModify)
		{
			HashedUnitStats hu = new HashedUnitStats(statsToModify);
			// Level is 1-based, so Level 2 adds stats[1]. A Level above the list count returns an
			// unmodified copy, and a Level of 0 or below passes this check and then throws on
			// stats[Level - 1].
			if (Level <= stats.Count())
			{
				HashedUnitStats hs = new HashedUnitStats(stats[Level - 1]);
				foreach (var key in hu.GetStatsKeys())
				{
					hu.setStat(key, hu.getStat(key) + hs.getStat(key));
				}
			}
			return hu;
		}

        public IUnitViewDefinition Apply (IUnitViewDefinition view)
		{
			UnitViewDefinition c = new UnitViewDefinition(view);

            if (slot == "Armor")
            {
                c.ArmorId = artId;
                c.ArmorCategoryId = artCategoryId;

            }
            if (slot == "Weapon")
            {
                c.WeaponId = artId;
                c.WeaponCategoryId = artCategoryId;
            }

			return c;
		}
    }
}
