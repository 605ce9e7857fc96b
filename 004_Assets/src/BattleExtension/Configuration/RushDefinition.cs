/*
 * Configuration for the Rush ability, holding DamageBonus, MovementBonus and Count. The value
 * constructors set Type to Rush.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class RushDefinition : IAbilityDefinition, IRushDefinition
    {

        public RushDefinition(double damageBonus, int movementBonus, int count)
        {
            Type = BattleExtension.Enumerations.AbilityTypes.Rush;
            DamageBonus = damageBonus;
            MovementBonus = movementBonus;
            Count = count;
        }

        /// <summary>
        /// Copies the three values from def. Type comes from the chained constructor.
        /// </summary>
        public RushDefinition(IRushDefinition def)
            : this(def.DamageBonus, def.MovementBonus, def.Count)
        {
        }

        /// <summary>
        /// Type stays at its default value until it is assigned.
        /// </summary>
        public RushDefinition()
        {
        }

        public double DamageBonus { get; set; }

        public int MovementBonus { get; set; }

        public BattleExtension.Enumerations.AbilityTypes Type { get; set; }

        public int Count { get; set; }

    }
}
