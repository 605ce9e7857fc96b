/*
 * Answers whether an abilities definition holds a non-empty entry for a given ability type. A
 * single switch maps each handled enum value to the property of the same name, and a null or empty
 * list counts as absent. ArmyFactoryJsonParser uses it to see whether a regiment template already
 * had physical or magical attack before it replaces that template's abilities.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    /// <summary>
    /// Extension methods on IAbilitiesDefinition, so callers can write def.Contains(type) on any
    /// implementation of the interface.
    /// </summary>
    public static class AbilitiesDefinitionExtension
    {
        /// <summary>
        /// Returns true if the ability list contains the specified type
        /// </summary>
        public static bool Contains(this IAbilitiesDefinition def, AbilityTypes type)
        {
            // An AbilityTypes value with no case below skips the switch and reaches the final
            // false without reading def. For a handled value, def must not be null, because its
            // property is read first and a null receiver throws NullReferenceException.
            switch(type)
            {
                // Each case uses && so Count is read only when the property is non-null. For
                // example, a Retribution list with one entry gives true, while a null or empty
                // list gives false.
                case AbilityTypes.Retribution:
                    return def.Retribution != null && def.Retribution.Count > 0;
                case AbilityTypes.PhysicalAttack:
                    return def.PhysicalAttack != null && def.PhysicalAttack.Count > 0;
                case AbilityTypes.MagicalAttack:
                    return def.MagicalAttack != null && def.MagicalAttack.Count > 0;
                case AbilityTypes.PushBack:
                    return def.PushBack != null && def.PushBack.Count > 0;
                case AbilityTypes.LanceDance:
                    return def.LanceDance != null && def.LanceDance.Count > 0;    
                case AbilityTypes.Nova:
                    return def.Nova != null && def.Nova.Count > 0;     
                case AbilityTypes.RainOfFire:
                    return def.RainOfFire != null && def.RainOfFire.Count > 0; 
                case AbilityTypes.BattlefieldControl:
                    return def.BattlefieldControl != null && def.BattlefieldControl.Count > 0;
                case AbilityTypes.Mortar:
                    return def.Mortar != null && def.Mortar.Count > 0;
                case AbilityTypes.ExplodeOnDeath:
                    return def.ExplodeOnDeath != null && def.ExplodeOnDeath.Count > 0;
                case AbilityTypes.DualShot:
                    return def.DualShot != null && def.DualShot.Count > 0;
                case AbilityTypes.CripplingShot:
                    return def.CripplingShot != null && def.CripplingShot.Count > 0;
                case AbilityTypes.FuriousWhirlwind:
                    return def.FuriousWhirlwind != null && def.FuriousWhirlwind.Count > 0;
                case AbilityTypes.Rush:
                    return def.Rush != null && def.Rush.Count > 0;
                case AbilityTypes.ProtectedFlanks:
                    return def.ProtectedFlanks != null && def.ProtectedFlanks.Count > 0;
                case AbilityTypes.Evasion:
                    return def.Evasion != null && def.Evasion.Count > 0;
                case AbilityTypes.CounterShock:
                    return def.CounterShock != null && def.CounterShock.Count > 0;
                case AbilityTypes.LightningAttack:
                    return def.LightningAttack != null && def.LightningAttack.Count > 0;
                case AbilityTypes.MonsterSlayer:
                    return def.MonsterSlayer != null && def.MonsterSlayer.Count > 0;
                case AbilityTypes.Lock:
                    return def.Lock != null && def.Lock.Count > 0;
                case AbilityTypes.MasterOfPlains:
                    return def.MasterOfPlains != null && def.MasterOfPlains.Count > 0;
                case AbilityTypes.HealingPresence:
                    return def.HealingPresence != null && def.HealingPresence.Count > 0;
                case AbilityTypes.TreeOfHealing:
                    return def.TreeOfHealing != null && def.TreeOfHealing.Count > 0;
                case AbilityTypes.Devour:
                    return def.Devour != null && def.Devour.Count > 0;
                case AbilityTypes.Slam:
                    return def.Slam != null && def.Slam.Count > 0;
                case AbilityTypes.DeviousStrike:
                    return def.DeviousStrike != null && def.DeviousStrike.Count > 0;
                case AbilityTypes.Weakness:
                    return def.Weakness != null && def.Weakness.Count > 0;
                case AbilityTypes.TreeOfCorruption:
                    return def.TreeOfCorruption != null && def.TreeOfCorruption.Count > 0;
                case AbilityTypes.ThickSkin:
                    return def.ThickSkin != null && def.ThickSkin.Count > 0;
                case AbilityTypes.DeviousStep:
                    return def.DeviousStep != null && def.DeviousStep.Count > 0;
                case AbilityTypes.MagicalAura:
                    return def.MagicalAura != null && def.MagicalAura.Count > 0;
                case AbilityTypes.BloodFrenzy:
                    return def.BloodFrenzy != null && def.BloodFrenzy.Count > 0;
                case AbilityTypes.TaintingPresence:
                    return def.TaintingPresence != null && def.TaintingPresence.Count > 0;
            }

            // Reached only for values that no case handles, so such abilities always report
            // absent; an ability type needs its own case above before Contains can find it.
            return false;
        }
    }
}
