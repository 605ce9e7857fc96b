/*
 * Converts grid positions (AxialCoord, and an ITile's X/Y) to and from cube coordinates, then
 * measures and interpolates on the cube. Column parity (X & 1) shifts the row so odd and even
 * columns line up. Distance is half the summed axis differences. CubeLerp takes the point a
 * fraction t of the way from a to b and snaps it to the nearest cell through the float
 * constructor.
 */
using System;
using BattleLogic.Tiles;
using BattleLogic.Coordinates;

namespace BattleLogic.Coordinates
{
    public static class HexMath
    {
        public static CubeCoordinate ToCubeCoordinate(this AxialCoord a)
        {
            var x = a.X;
            // Example: X = 3, Y = 5 gives z = 5 - (3 - 1) / 2 = 4 and y = -7.
            var z = a.Y - ((a.X - (a.X & 1)) / 2);
            var y = -x - z;
            return new CubeCoordinate(x, y, z);
        }

        public static AxialCoord ToAxialCoord(this CubeCoordinate c)
        {
            return new AxialCoord(c.X, c.Z + ((c.X - (c.X & 1)) / 2));
        }

        public static CubeCoordinate GetCoordinate(this ITile tile)
        {
            var x = tile.X;
            var z = tile.Y - ((tile.X - (tile.X & 1)) / 2);
            var y = -x - z;
            return new CubeCoordinate(x,y,z);
        }

        public static int Distance(this CubeCoordinate c1, CubeCoordinate c2)
        {
            return (Math.Abs(c1.X - c2.X) + Math.Abs(c1.Y - c2.Y) + Math.Abs(c1.Z - c2.Z)) / 2;
        }
        
        public static int Distance(this ITile t1, ITile t2)
        {
            return Distance(t1.GetCoordinate(), t2.GetCoordinate());
        }
        
        public static CubeCoordinate CubeLerp(CubeCoordinate a, CubeCoordinate b, float t)
        {
            var x = (float)a.X + (b.X - a.X) * t;
            var y = (float)a.Y + (b.Y - a.Y) * t;
            var z = (float)a.Z + (b.Z - a.Z) * t;
            return new CubeCoordinate(x, y, z);
        }
    }
}
