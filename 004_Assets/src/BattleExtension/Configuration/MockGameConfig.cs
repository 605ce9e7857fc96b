/*
 * Supplies fixed battle tuning values without parsing any JSON. It implements the same
 * IBattleConfig as BattleConfigJsonParser, so either can be passed to BoardJsonParser.
 */
namespace BattleExtension.Configuration
{
    public class MockGameConfig : IBattleConfig
    {
        public MockGameConfig()
        {
        }

        /// <summary>
        /// Passed through BoardJsonParser, this value gives each forest tile a bonus of -0.37.
        /// </summary>
        public double ForestDamageReduction { get { return 0.37; } }
        public double VillageHealBonus { get { return 0.17; } }
        public double TileHighGroundBonus { get { return 0.377; } }
        public double TileLowGroundBonus { get { return 0.0; } }
        public double SwampDamageFactor { get { return 0.15; } }
        public double EffectivenessAttackFactor { get { return 0.0; } }
        public double EffectivenessDefenseFactor { get { return 0.0; } }
        public double EffectivenessMin { get { return 0.77; } }
        public double EffectivenessMax { get { return 1.57; } }
        public double DecimateFactor { get { return 0.17; } }
        public int MinUnitsToBringByPlayer { get { return 1; } }
        public int MaxUnitsToBringByPlayer { get { return 5; } }

        public IAbilitiesDefinition AbilitiesConfig
        {
            // Builds a new AbilitiesDefinition on every read with only Mortar set. Any change a
            // caller makes to the returned object is not seen by the next read.
            get
            {
                var def = new AbilitiesDefinition();
                var mortar = new MortarDefinition();
                mortar.CloseFactor = 0.7;
                mortar.FarFactor = 0.3;
                mortar.CloseHits = 2;
                mortar.FarHits = 5;
                def.Mortar = mortar;
                return def;
            }
        }
    }
}
