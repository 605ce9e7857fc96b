/*
 * Serializable regiment definition holding art ids, species, unit type, ability lists, upgrade
 * sets, promotions and display text, with arrays and most strings defaulting to empty rather than
 * null.
 */
using UnityEngine;

using UnitRangeType = NamingConventions.UnitRangeType;
using System;

[System.Serializable]
public class Regiment {
    public Regiment() { }

    public string id = string.Empty;
    public string templateId = string.Empty;
    public int artArmorId;
    public int sortId;
    /// <summary>
    /// May be 0 or below here; GetRegiment raises the head id it uses to at least 1.
    /// </summary>
    public int artHeadId;
    public UnitSpecies species;
    public UnitType unitType;
    public UnitRangeType unitRangeType;
    public string[] abilities = new string[] { };
    public string[] possibleAbilities = new string[] { };
    public string[] availableUpgradeSets = new string[] { };
    public ParsedStarLevel[] promotions = new ParsedStarLevel[] { };
    public string defaultAbility = string.Empty;
    public string fallbackAbility = string.Empty;
    public string attackType = string.Empty;
    public float singleSoldierScore = 1.0F;
    public string shopItemId = string.Empty;
    /// <summary>
    /// Unlike the other strings, this defaults to "Walking" unless assigned.
    /// </summary>
    public string movementType = "Walking";
    public string i18nTitle = string.Empty;
    public string i18nDesc = string.Empty;

    /// <summary>
    /// Read-only accessors returning the raw title and description fields unchanged.
    /// </summary>
    public string _I18nTitle {
        get { return i18nTitle; }
    }

    public string _I18nDesc {
        get { return i18nDesc; }
    }
}
