/*
 * Configuration for the Mortar ability, holding paired Close and Far hit counts and factors, a
 * Count and ReloadTurns. The value constructors set Type to Mortar.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class MortarDefinition : IAbilityDefinition, IMortarDefinition
    {

        /// <summary>
        /// Parameter order is closeHits, farHits, closeFactor, farFactor, count, reloadTurns. Count
        /// comes before ReloadTurns, so positional calls must keep that order, as the copy
        /// constructor does.
        /// </summary>
        public MortarDefinition(int closeHits, int farHits, double closeFactor, double farFactor, int count, int reloadTurns)
        {
            CloseHits = closeHits;
            FarHits = farHits;
            CloseFactor = closeFactor;
            FarFactor = farFactor;
            Count = count;
            Type = BattleExtension.Enumerations.AbilityTypes.Mortar;
            ReloadTurns = reloadTurns;
        }

        /// <summary>
        /// Type is not copied from def. The chained constructor sets it to Mortar.
        /// </summary>
        public MortarDefinition(IMortarDefinition def)
            : this(def.CloseHits, def.FarHits, def.CloseFactor, def.FarFactor, def.Count, def.ReloadTurns)
        {
        }

        /// <summary>
        /// Type stays at its default value here until it is assigned.
        /// </summary>
        public MortarDefinition()
        {
        }

        public int CloseHits { get; set; }

        public int FarHits { get; set; }

        public double CloseFactor { get; set; }

        public double FarFactor { get; set; }

        public BattleExtension.Enumerations.AbilityTypes Type { get; set; }

        public int ReloadTurns { get; set; }

        public int Count { get; set; }

    }
}
