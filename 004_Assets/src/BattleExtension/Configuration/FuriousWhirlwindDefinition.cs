/*
 * Configuration for the FuriousWhirlwind ability, holding DamageMultiplier and Count. The value
 * constructors set Type to FuriousWhirlwind.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class FuriousWhirlwindDefinition : IAbilityDefinition, IFuriousWhirlwindDefinition
    {

        public FuriousWhirlwindDefinition(double damageMultiplier, int count)
        {
            Type = BattleExtension.Enumerations.AbilityTypes.FuriousWhirlwind;
            DamageMultiplier = damageMultiplier;
            Count = count;
        }

        /// <summary>
        /// Copies DamageMultiplier and Count from def. Type comes from the chained constructor, not
        /// from def.
        /// </summary>
        public FuriousWhirlwindDefinition(IFuriousWhirlwindDefinition def)
            : this(def.DamageMultiplier, def.Count)
        {
        }

        /// <summary>
        /// Type stays at its default value here until it is assigned.
        /// </summary>
        public FuriousWhirlwindDefinition()
        {
        }

        public double DamageMultiplier { get; set; }

        public BattleExtension.Enumerations.AbilityTypes Type { get; set; }

        public int Count { get; set; }

    }
}
