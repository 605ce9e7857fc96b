/*
 * Holds how a unit is drawn and labelled: unit type, species, art ids for head, armor and weapon,
 * identifiers, portrait frame data and level. The copy constructor forwards every stored field to
 * the full constructor, so the copy can be edited without touching the source. Portrait is
 * computed again on each read.
 */
using System;
using BattleExtension;

namespace BattleExtension.Configuration
{
	using Enumerations;
	
	public class UnitViewDefinition : IUnitViewDefinition
	{
		public UnitViewDefinition ()
		{
		}

		public UnitViewDefinition(IUnitViewDefinition copyFrom) : 
			this(copyFrom.Type, copyFrom.Specie, copyFrom.HeadId, copyFrom.ArmorId, copyFrom.WeaponId, 
				copyFrom.UnitId, copyFrom.UnitName, copyFrom.PortraitFrame, copyFrom.PortraitFrameRarity, copyFrom.Level)
		{
		}
		
		public UnitViewDefinition(UnitTypes type, SpecieTypes specie = SpecieTypes.Undefined, 
			int headId = 0, int armorId = 0, int weaponId = 0,
			string unitId = "", string unitName = "", string portraitFrame = "", 
			string portraitFrameRarity = "", int level = 0)
		{
			Type = type;
			Specie = specie;
			HeadId = headId;
			ArmorId = armorId;
			WeaponId = weaponId;
			UnitId = unitId;
			UnitName = unitName;
			PortraitFrame = portraitFrame;
			PortraitFrameRarity = portraitFrameRarity;
			Level = level;
		}

		public UnitTypes Type {
			get;
			set;
		}
		
		public SpecieTypes Specie {
			get;
			set;
		}
		
		public int HeadId {
			get;
			set;
		}
		
		public int ArmorId {
			get;
			set;
		}
		
		public int WeaponId {
			get;
			set;
		}
		
		public int Level {
			get;
			set;
		}
		
		public string UnitId {
			get;
			set;
		}
		
		public string UnitName {
			get;
			set;
		}
		
		public string Portrait {
			get {
				return GetPortrait ();
			}
		}
		
		public string PortraitFrame {
			get;
			set;
		}

		public string PortraitFrameRarity {
			get;
			set;
		}
		
		private string GetPortrait ()
		{
			// Each number is zero-padded to two digits, e.g. Specie 3, Type 12 and HeadId 7 give
			// S03_C12_H07; values of 100 or more print all their digits.
			return string.Format ("S{0}_C{1}_H{2}", string.Format("{0:00}", (int)Specie), string.Format("{0:00}",(int)Type), string.Format("{0:00}",HeadId));
		}
	}
}
