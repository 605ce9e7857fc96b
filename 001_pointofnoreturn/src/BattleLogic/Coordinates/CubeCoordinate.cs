/*
 * Holds a hex cell as three integer cube axes; the float constructor rounds each axis, then
 * recomputes whichever axis had the largest rounding error from the other two, so its result
 * always satisfies X + Y + Z = 0.
 */
using System;
using BattleLogic.Tiles;

namespace BattleLogic.Coordinates
{
    public class CubeCoordinate
    {
        public CubeCoordinate(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public CubeCoordinate(float x, float y, float z)
        {
            double rx = Math.Round(x);
            double ry = Math.Round(y);
            double rz = Math.Round(z);

            var x_diff = Math.Abs(rx - x);
            var y_diff = Math.Abs(ry - y);
            var z_diff = Math.Abs(rz - z);

            // Example: (0.4, 0.3, -0.7) rounds to (0, 0, -1) with errors 0.4, 0.3, 0.3; x has the
            // largest, so rx becomes 1, giving (1, 0, -1).
            if (x_diff > y_diff && x_diff > z_diff)
            {
                rx = -ry - rz;
            }
            else if (y_diff > z_diff)
            {
                ry = -rx - rz;
            }
            else
            {
                rz = -rx - ry;
            }

            X = (int)rx;
            Y = (int)ry;
            Z = (int)rz;
        }

        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }

        public int Z
        {
            get;
            set;
        }
    }
}
