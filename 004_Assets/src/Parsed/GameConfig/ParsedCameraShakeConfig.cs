/*
 * Holds parsed camera shake values, one double for each combat event that a field names.
 */
namespace Parsed.GameConfig
{
    public class ParsedCameraShakeConfig
    {
        public double criticalHit;
        public double classBonus;
        public double rainOfFire;
        public double novaBase;
        public double novaIncrement;
        public double unitKilled;
    }
}
