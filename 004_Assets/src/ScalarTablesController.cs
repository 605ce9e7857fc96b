/*
 * Holds per-level multiplier tables from parsed config, keyed by table name, and returns a value
 * for a table name and level. Loading rebuilds the dictionary from scratch and keeps the first
 * table for any repeated name. Lookups return a fallback value and log instead of throwing: an
 * unknown table yields 1.0 and a level past the end yields the last entry. The parameterless
 * constructor leaves the dictionary null, so LoadScalarTablesFromConfig must run before any
 * lookup.
 */
using System.Collections.Generic;
using BattleExtension.Configuration;

public class ScalarTablesController
{
    private Dictionary<string, float[]> _scalarTables;

    public ScalarTablesController()
    { }

    public ScalarTablesController(ParsedScalarTable[] parsedScalarTables)
    {
        LoadScalarTablesFromConfig(parsedScalarTables);
    }

    public void LoadScalarTablesFromConfig(ParsedScalarTable[] parsedScalarTables)
    {
        _scalarTables = new Dictionary<string, float[]>();

        foreach (ParsedScalarTable parsedScalarTable in parsedScalarTables)
        {
            if (_scalarTables.ContainsKey(parsedScalarTable.scalarMapName))
            {
                DebugLog.Warning("Scalar table with name \"{0}\" is duplicate!", parsedScalarTable.scalarMapName);
                continue;
            }

            float[] tableValues = new float[parsedScalarTable.scalarLvl.Length];
            for (int lvl = 0; lvl < parsedScalarTable.scalarLvl.Length; lvl++)
            {
                tableValues[lvl] = (float)parsedScalarTable.scalarLvl[lvl];
            }

            _scalarTables.Add(parsedScalarTable.scalarMapName, tableValues);
        }
    }

    public float GetScalarValue(string scalarTableID, int level)
    {
        if (!_scalarTables.ContainsKey(scalarTableID))
        {
            DebugLog.Error("Requested the scalar {0} level {1} which is not present in the scalar table database.", scalarTableID, level);
            return 1.0f;
        }

        // Levels at or past the end are clamped, so a 5-entry table asked for level 7 returns
        // index 4; level is expected to be zero or more.
        if (_scalarTables[scalarTableID].Length <= level)
        {
            DebugLog.Warning("The level {0} of scalar {1} doesn't exist. Returning highest scalar.", level, scalarTableID);
            return _scalarTables[scalarTableID][_scalarTables[scalarTableID].Length - 1];
        }

        return _scalarTables[scalarTableID][level];
    }

    public int GetHighestLevelOfTable(string scalarTableID)
    {
        if (_scalarTables.ContainsKey(scalarTableID))
        {
            // Returns the entry count, which is one more than the highest level index
            // GetScalarValue accepts unclamped; for example 5 means levels 0 to 4.
            return _scalarTables[scalarTableID].Length;
        }
        else
        {
            DebugLog.Warning("The scalar table {0} doesn't exist! Returning 0 as highest level", scalarTableID);
            return 0;
        }
    }
}
