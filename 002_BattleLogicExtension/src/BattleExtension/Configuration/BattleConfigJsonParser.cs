/*
 * Supplies battle tuning values through IBattleConfig in two ways. BattleConfigJsonParser maps a
 * JSON string once, in its constructor, onto a ParsedBattleConfig and then answers each property
 * straight from that object's fields. MockGameConfig returns fixed constants instead. The JSON
 * keys must match ParsedBattleConfig's public field names, because the mapper fills fields by
 * name, while the property names may differ from them.
 */
using LitJsonBL;

namespace BattleExtension.Configuration
{
    /// <summary>
    /// Its lowercase public field names serve as the JSON keys the mapper matches, so renaming a
    /// field changes the expected input.
    /// </summary>
    public class ParsedBattleConfig
    {
        public double attackModifierUnitStandingHigher;
        public double attackModifierUnitStandingLower;
        public double forestDamageReduction;
        public double villageHealBonus;
        public double effectivenessAttackFactor;
        public double effectivenessDefenseFactor;
        public double effectivenessMax;
        public double effectivenessMin;
        public double decimationFactor;
        public int minUnitsToBringByPlayer;
        public int maxUnitsToBringByPlayer;
        /// <summary>
        /// The public parameterless constructor lets the mapper create an instance before it fills
        /// the fields.
        /// </summary>
        public ParsedBattleConfig()
        {
        }
    } // class ParsedBattleConfig
    public class BattleConfigJsonParser : IBattleConfig
    {
        public BattleConfigJsonParser(string gameConfigJson)
        {
            // Parsing happens only here, so a parse failure comes out of the constructor and no
            // property is ever read from a half-built object.
            parsedConfig = JsonMapper.ToObject<ParsedBattleConfig>(gameConfigJson);
        }

        public double ForestDamageReduction
        {
            get { return parsedConfig.forestDamageReduction; }
        }

        public double VillageHealBonus
        {
            get { return parsedConfig.villageHealBonus; }
        }

        /// <summary>
        /// The property and field names differ here: the high-ground bonus is read from
        /// attackModifierUnitStandingHigher.
        /// </summary>
        public double TileHighGroundBonus
        {
            get { return parsedConfig.attackModifierUnitStandingHigher; }
        }

        /// <summary>
        /// The low-ground bonus is read from attackModifierUnitStandingLower.
        /// </summary>
        public double TileLowGroundBonus
        {
            get { return parsedConfig.attackModifierUnitStandingLower; }
        }

        public double EffectivenessAttackFactor
        {
            get
            {
                return parsedConfig.effectivenessAttackFactor;
            }
        }

        public double EffectivenessDefenseFactor
        {
            get
            {
                return parsedConfig.effectivenessDefenseFactor;
            }
        }

        public double EffectivenessMin
        {
            get
            {
                return parsedConfig.effectivenessMin;
            }
        }

        public double EffectivenessMax
        {
            get
            {
                return parsedConfig.effectivenessMax;
            }
        }

        public double DecimateFactor
        {
            get
            {
                return parsedConfig.decimationFactor;
            }
        }

        public int MinUnitsToBringByPlayer
        {
            get { return parsedConfig.minUnitsToBringByPlayer; }
        }

        public int MaxUnitsToBringByPlayer
        {
            get { return parsedConfig.maxUnitsToBringByPlayer; }
        }

        /// <summary>
        /// Assigned only in the constructor, and every property reads from it.
        /// </summary>
        private ParsedBattleConfig parsedConfig;
    } // class BattleConfigJsonParser

    /// <summary>
    /// Fixed values that need no JSON. Both effectiveness factors are 0, effectiveness is bounded
    /// between 0.77 and 1.57, and a player brings between 1 and 5 units.
    /// </summary>
    public class MockGameConfig : IBattleConfig
    {
        // Battle config
        public MockGameConfig()
        {
        }

        public double ForestDamageReduction
        {
            get { return .37; }
        }

        public double VillageHealBonus
        {
            get { return .17; }
        }

        public double TileHighGroundBonus
        {
            get { return .377; }
        }

        public double TileLowGroundBonus
        {
            get { return .0; }
        }

        public double EffectivenessAttackFactor
        {
            get
            {
                return 0.0;
            }
        }

        public double EffectivenessDefenseFactor
        {
            get
            {
                return 0.0;
            }
        }

        public double EffectivenessMin
        {
            get
            {
                return 0.77;
            }
        }

        public double EffectivenessMax
        {
            get
            {
                return 1.57;
            }
        }

        public double DecimateFactor
        {
            get
            {
                return 0.17;
            }
        }

        public int MinUnitsToBringByPlayer
        {
            get { return 1; }
        }

        public int MaxUnitsToBringByPlayer
        {
            get { return 5; }
        }
    } // class MockGameConfig
} // BattleExtension.Configuration namespace
