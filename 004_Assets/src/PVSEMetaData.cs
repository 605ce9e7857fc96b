/*
 * Maps string keys to level entries, each holding a list of battles.
 */
using System.Collections.Generic;

public class PVSEMetaData
{
    public Dictionary<string, PVSEMetaDataLevel> levels;
}
