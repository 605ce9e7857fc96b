/*
 * World state: PVSE battle mode, shire list, province and next-province ids and the last won
 * shire, with GetShire looking up a shire by id.
 */
using System.Collections.Generic;

public class ParsedWorldConfig
{
	public ParsedPVSEBattleMode pvseBattleMode;

	public List<ParsedPlayableShire> shires;

	public string[] provinces;

	public string[] nextProvinces;

	public string lastWonShire;

    /// <summary>
    /// Linear scan returning the first shire whose id equals the argument by string value, or null
    /// when none matches; a null shires list throws.
    /// </summary>
    public ParsedPlayableShire GetShire(string id)
    {
        for(int i=0; i < shires.Count; i++)
        {
            if(shires[i].id == id)
            {
                return shires[i];
            }
        }

        return null;
    }

}
