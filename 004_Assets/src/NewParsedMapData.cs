/*
 * JSON map shape whose MapData, HeightData and Appearance grids BoardJsonParser reads with the
 * same [i][j] indices.
 */
using System.Collections.Generic;

public class NewParsedMapData
{
    public int[][] MapData;

    public int[][] HeightData;

    public Dictionary<string, int[]>[][] Appearance;
	
    public bool Mirror;
	
    public NewParsedDynamicMapElement[] Props;
	
	public NewParsedMapData ()
	{
	}
}
