/*
 * Presentation data for a unit: type and species enums, equipment ids, portrait strings and
 * naming.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
	public interface IUnitViewDefinition
	{
		UnitTypes Type { get; }

		SpecieTypes Specie { get; }

		int HeadId { get; }
		int ArmorId { get; }
		string ArmorCategoryId { get; }
		int WeaponId { get; }
		string WeaponCategoryId { get; }

		bool SmoothMove { get; }

		string UnitId { get; }
		string UnitName { get; }

		string Portrait { get; }
		string PortraitFrame { get; }
		string PortraitFrameRarity { get; }

		/// <summary>
		/// Level and I18nTitle are the only members with setters, so they alone can change after
		/// creation.
		/// </summary>
		int Level { get; set; }
		string I18nTitle { get; set; }
	}
}
