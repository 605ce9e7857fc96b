/*
 * A deterministic pseudo-random generator based on the KISS scheme, which steps a linear
 * congruential state, an xorshift state and a multiply-with-carry state and sums them. The same
 * seed always yields the same sequence, and the System.Random overrides let it be passed wherever
 * a Random is expected.
 */
namespace BattleLogic
{
	[System.Serializable]
    public class DetRNG : System.Random
    {
        static public readonly uint[] SeedDefault = 
        {
            123456789,
            362436000,
            521288629,
            7654321
        };

        private uint X;
        private uint Y;
        private uint Z;
        private uint C;

        public DetRNG(int seed)
        {
            X = SeedDefault[0];
            Y = SeedDefault[1];
            Z = SeedDefault[2];
            C = SeedDefault[3];

            // The seed replaces only X. Y, Z and C are then drawn from KISS calls that still start
            // from the default words, so those defaults shape every sequence.
            X = (uint)seed;
            Y = KISS();
            Z = KISS();
            C = KISS();
        }

        private uint KISS()
        {
            X = 69069 * X + 12345;
            Y ^= Y << 13;
            Y ^= Y >> 17;
            Y ^= Y << 5;

            ulong mwc = 698769069UL * Z + C;
            C = (uint)(mwc >> 32);
            Z = (uint)mwc;

            uint res = X + Y + Z;
            return res;
        }

        /// <summary>
        /// Shifting the 32-bit result right by one leaves 31 bits, so the cast is never negative.
        /// </summary>
        public override int Next()
        {
            // Next is required to return only values between 0 and 2147483647 (Int32.MaxValue)
            return (int)(KISS() >> 1);
        }

        public override int Next(int maxValue)
        {
            // The specified (exclusive) max is 0, 0 is returned according to documentation
            if (maxValue == 0)
                return maxValue;
            // Example: Next() returning 13 with maxValue 6 gives 1.
            return Next() % maxValue;
        }

        public override int Next(int minValue, int maxValue)
        {
            // Reversed bounds are swapped rather than rejected. Example: min 3 and max 7 with
            // Next() returning 10 gives 10 % 4 + 3 = 5.
            if (minValue > maxValue)
            {
                var t = minValue;
                minValue = maxValue;
                maxValue = t;
            }

            if (maxValue == minValue)
                return minValue;

            return Next() % (maxValue - minValue) + minValue;
        }

        public override double NextDouble()
        {
            // Random.NextDouble is required to return values in the range [0,1) whereas Int32.MaxValue is a valid result for this.
            double result;
            unchecked
            {
                // The largest Next() value, 2147483647, divided by 2147483648 stays below 1.
                result = Next() / 2147483648.0;
            }
            return result;
        }
    }
}
