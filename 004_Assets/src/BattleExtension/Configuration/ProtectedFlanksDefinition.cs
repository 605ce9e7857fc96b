/*
 * ProtectedFlanks configuration that reuses DamageBonus and Count from EvasionDefinition and
 * differs only in its Type.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class ProtectedFlanksDefinition : EvasionDefinition, IAbilityDefinition, IEvasionDefinition, IProtectedFlanksDefinition
    {

        /// <summary>
        /// Type stays at its default value here.
        /// </summary>
        public ProtectedFlanksDefinition()
        {
        }

        /// <summary>
        /// The base constructor first sets Type to Evasion, and this body then overwrites it with
        /// ProtectedFlanks.
        /// </summary>
        public ProtectedFlanksDefinition(double damageBonus, int count)
            : base(damageBonus, count)
        {
            Type = BattleExtension.Enumerations.AbilityTypes.ProtectedFlanks;
        }

        public ProtectedFlanksDefinition(IProtectedFlanksDefinition def)
            : this(def.DamageBonus, def.Count)
        {
        }

    }
}
