/*
 * Configuration for the Evasion ability, holding DamageBonus and Count. The value constructors set
 * Type to Evasion.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class EvasionDefinition : IAbilityDefinition, IEvasionDefinition
    {

        public EvasionDefinition(double damageBonus, int count)
        {
            // ProtectedFlanksDefinition derives from this class and overwrites this Type after the
            // base constructor returns.
            Type = BattleExtension.Enumerations.AbilityTypes.Evasion;
            DamageBonus = damageBonus;
            Count = count;
        }

        /// <summary>
        /// Type is not taken from def. The chained constructor sets it to Evasion.
        /// </summary>
        public EvasionDefinition(IEvasionDefinition def)
            : this(def.DamageBonus, def.Count)
        {
        }

        public EvasionDefinition()
        {
        }

        public double DamageBonus { get; set; }

        public BattleExtension.Enumerations.AbilityTypes Type { get; set; }

        public int Count { get; set; }

    }
}
