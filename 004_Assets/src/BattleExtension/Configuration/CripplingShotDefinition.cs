/*
 * Configuration for the CripplingShot ability, holding BaseDamageMultiplier, BuffExpireTurns and
 * Count. The value constructors fix Type to CripplingShot.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class CripplingShotDefinition : IAbilityDefinition, ICripplingShotDefinition
    {

        public CripplingShotDefinition(double baseDamageMultiplier, int buffExpireTurns, int count)
        {
            Type = BattleExtension.Enumerations.AbilityTypes.CripplingShot;
            BaseDamageMultiplier = baseDamageMultiplier;
            BuffExpireTurns = buffExpireTurns;
            Count = count;
        }

        /// <summary>
        /// Type is not read from def. The chained constructor sets it to CripplingShot.
        /// </summary>
        public CripplingShotDefinition(ICripplingShotDefinition def)
            : this(def.BaseDamageMultiplier, def.BuffExpireTurns, def.Count)
        {
        }

        /// <summary>
        /// Type stays at its default value here unless it is assigned afterwards.
        /// </summary>
        public CripplingShotDefinition()
        {
        }

        public double BaseDamageMultiplier { get; set; }

        public int BuffExpireTurns { get; set; }

        public BattleExtension.Enumerations.AbilityTypes Type { get; set; }

        public int Count { get; set; }

    }
}
