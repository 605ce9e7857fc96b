/*
 * Plain data holders for mapping effect JSON: an effect id with one property set (scalar name,
 * amount and an int stat), and a named table of per-level scalar values.
 */
namespace BattleExtension.Configuration
{
    public class EffectProperty
    {
        public string effectScalar = null;
        public double amount = 0;
        public int stat = 0;

        public EffectProperty()
        {
        }
    };

    public class ParsedEffect
    {
        public string id = null;
        public EffectProperty properties = null;


        public ParsedEffect()
        {
        }

    } // class ParsedEffect

    public class ParsedScalarTable
    {
        public string scalarMapName = string.Empty;
        public double[] scalarLvl = null;
        public ParsedScalarTable()
        {
        }
    }
} // BattleExtension.Configuration NS
