/*
 * Describes an equippable item. Its stat modifiers are folded over a unit's stats at the item's
 * level, and its art id replaces the armor or weapon art in a copied view.
 */
using BattleExtension.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtension.Configuration
{
	public class ItemConfiguration : IItemDefinition
	{
		private string slot;
		private int artId;

		public ItemConfiguration(int level, string _slot, int _artId, IEnumerable<IStatModifier> modifiers)
		{
			slot = _slot;
			artId = _artId;
			Level = level;
			StatModifiers = modifiers;
		}

		public int Level {
			get;
			set;
		}
		
		public IEnumerable<IStatModifier> StatModifiers {
			get;
			set;
		}
		
		public IUnitStats Apply(IUnitStats stats)
		{
			// Each modifier receives the previous one's output, so order matters; with no
			// modifiers the input object itself is returned.
			return StatModifiers.Aggregate(stats, (accum, modifier) => modifier.Apply(accum, Level));
		}
		
		public IUnitViewDefinition Apply(IUnitViewDefinition view)
		{
			UnitViewDefinition modifiedView = new UnitViewDefinition(view);
			// Any other slot name returns an unchanged copy.
			if (slot == "Armor")
				modifiedView.ArmorId = artId;
			if (slot == "Weapon")
				modifiedView.WeaponId = artId;
			
			return modifiedView;
		}
	}
}
