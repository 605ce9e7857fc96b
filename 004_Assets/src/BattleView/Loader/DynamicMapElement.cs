using System.Globalization;

namespace BattleView.Loader {
    // A prop of the map as the loader places it: its type and where, its turn and size, read from its parsed config.
    public class DynamicMapElement {
        public string _Type;
        public float _PosX;
        public float _PosY;
        public float _PosZ;
        public float _RotY;
        public float _Scale;

        public DynamicMapElement(ParsedDynamicMapElement config) {
            _Type = config.type;
            _PosX = Parse(config.x, 0f);
            _PosY = Parse(config.y, 0f);
            _PosZ = Parse(config.z, 0f);
            _RotY = Parse(config.rotation_y, 0f);
            _Scale = Parse(config.scale, 1f);
        }

        /// <summary>
        /// Missing or unparsable text gives the fallback: 0 for position and rotation, 1 for scale,
        /// so a prop with no scale keeps its size. InvariantCulture reads "1.5" the same under
        /// every device locale.
        /// </summary>
        private static float Parse(string value, float fallback) {
            float result;
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback;
        }
    }
}
