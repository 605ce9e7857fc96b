/*
 * Describes how a unit is shown and labelled: unit type, specie, head, armor and weapon ids, names
 * and portrait images.
 */
using BattleExtension.Enumerations;

using Lump;


namespace BattleExtension.Configuration
{
public interface IUnitViewDefinition
{
    UnitTypes Type { get; }
    SpecieTypes Specie { get; }
    int HeadId { get; }
    int ArmorId { get; }
    int WeaponId { get; }
    string UnitId { get; }
    string UnitName { get; }
    string Portrait { get; }
    string PortraitFrame { get; }
    string PortraitFrameRarity { get; }
    /// <summary>
    /// Level is the only member here with a setter.
    /// </summary>
    int Level { get; set; }
}
}
