/*
 * Map grids of tile and height ints, per-cell appearance maps, mirror flag and props.
 */
using System.Collections.Generic;

public class ParsedMapData
{
    public int[][] MapData;
    public int[][] HeightData;
    public Dictionary<string, int[]>[][] Appearance;
    public bool Mirror;
    public ParsedDynamicMapElement[] Props;
}
