/*
 * Exposes battle tuning values read from one JSON document. The constructor parses it into
 * ParsedBattleConfig once, and after that every property just returns a field of that object, so
 * the JSON is not read again.
 */
using Alsanor.LitJSON;

namespace BattleExtension.Configuration
{
    public class BattleConfigJsonParser : IBattleConfig
    {
        ParsedBattleConfig parsedConfig;

        public BattleConfigJsonParser(string gameConfigJson)
        {
            parsedConfig = JsonMapper.ToObject<ParsedBattleConfig>(gameConfigJson);
        }

        public double ForestDamageReduction { get { return parsedConfig.forestDamageReduction; } }
        public double VillageHealBonus { get { return parsedConfig.villageHealBonus; } }
        /// <summary>
        /// Some JSON keys differ from the property names: the high and low ground bonuses come from
        /// attackModifierUnitStandingHigher and attackModifierUnitStandingLower, and DecimateFactor
        /// reads decimationFactor.
        /// </summary>
        public double TileHighGroundBonus { get { return parsedConfig.attackModifierUnitStandingHigher; } }
        public double TileLowGroundBonus { get { return parsedConfig.attackModifierUnitStandingLower; } }
        public double SwampDamageFactor { get { return parsedConfig.swampDamageFactor; } }
        public double EffectivenessAttackFactor { get { return parsedConfig.effectivenessAttackFactor; } }
        public double EffectivenessDefenseFactor { get { return parsedConfig.effectivenessDefenseFactor; } }
        public double EffectivenessMin { get { return parsedConfig.effectivenessMin; } }
        public double EffectivenessMax { get { return parsedConfig.effectivenessMax; } }
        public double DecimateFactor { get { return parsedConfig.decimationFactor; } }
        public int MinUnitsToBringByPlayer { get { return parsedConfig.minUnitsToBringByPlayer; } }
        public int MaxUnitsToBringByPlayer { get { return parsedConfig.maxUnitsToBringByPlayer; } }

        /// <summary>
        /// Returned as stored, so all callers share the same parsed abilities object.
        /// </summary>
        public IAbilitiesDefinition AbilitiesConfig { get { return parsedConfig.AbilitiesConfig; } }

    }
}
