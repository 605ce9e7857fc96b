/*
 * Configuration for the ExplodeOnDeath ability, holding DamageMin, DamageMax and Count. The value
 * constructors set Type to ExplodeOnDeath.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class ExplodeOnDeathDefinition : IAbilityDefinition, IExplodeOnDeathDefinition
    {

        /// <summary>
        /// Nothing checks that damageMin is at or below damageMax. The values are stored as given.
        /// </summary>
        public ExplodeOnDeathDefinition(int damageMin, int damageMax, int count)
        {
            Type = BattleExtension.Enumerations.AbilityTypes.ExplodeOnDeath;
            DamageMin = damageMin;
            DamageMax = damageMax;
            Count = count;
        }

        /// <summary>
        /// Type is not read from def. The chained constructor sets it.
        /// </summary>
        public ExplodeOnDeathDefinition(IExplodeOnDeathDefinition def)
            : this(def.DamageMin, def.DamageMax, def.Count)
        {
        }

        /// <summary>
        /// Leaves Type at its default value until it is assigned.
        /// </summary>
        public ExplodeOnDeathDefinition()
        {
        }

        public int DamageMin { get; set; }

        public int DamageMax { get; set; }

        public BattleExtension.Enumerations.AbilityTypes Type { get; set; }

        public int Count { get; set; }

    }
}
