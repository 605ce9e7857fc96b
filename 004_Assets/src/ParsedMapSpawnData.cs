/*
 * Spawn config holding spawn point sets keyed by string.
 */
using System.Collections.Generic;

public class ParsedMapSpawnConfig
{
    public Dictionary<string, ParsedSpawnPointSet> spawnPointSets;
}
