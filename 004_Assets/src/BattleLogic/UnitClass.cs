/*
 * Unit classes, marked Serializable; order and members differ from UnitTypes, so numbers don't
 * carry over.
 */
using System;

namespace BattleLogic {
    [Serializable]
    public enum UnitClass {
        Archer,
        Guardian,
        LightCavalry,
        Mage,
        Pike,
        Boss,
        Environment,
        Cavalry,
        Control,
        Dragon
    }
}
