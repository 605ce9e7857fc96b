/*
 * Derives a regiment's portrait file name from its species, unit type, head art id and enemy flag.
 */
using NamingConventions;

using UnityEngine;

public static class ParsedRegimentExtensions {
    public static string _PortraitFileName(this Regiment regiment, bool isEnemy = false) {
        return Assets.RegimentIcon(regiment.species, regiment.unitType, regiment.artHeadId, isEnemy);
    }
}
