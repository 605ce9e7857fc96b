/*
 * Names the abilities a unit can have, as listed by IUnitStats.Abilities.
 */
using Lump;

namespace BattleExtension.Enumerations
{
    public enum AbilityTypes
    {
        PhysicalAttack,
        MagicalAttack,
        PushBack,
        LanceDance,
        Nova,
        RainOfFire,
        BattlefieldControl,
        Retribution,
    }

}
