/*
 * Wraps the list of battle entries stored under one key of the level map.
 */
using System.Collections.Generic;

public class PVSEMetaDataLevel
{
    public List<PVSEMetaDataBattle> battles;
}
