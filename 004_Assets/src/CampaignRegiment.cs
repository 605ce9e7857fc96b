/*
 * Copies one parsed campaign regiment entry into properties that only this class can set, giving
 * the rest of the code typed read-only values.
 */
using System;

/// <summary>
/// A regiment of a shire's campaign army, as the configuration sets it.
/// </summary>
public class CampaignRegiment
{
    /// <summary>
    /// A null parsedRegiment throws on the first read; no value is checked or defaulted.
    /// </summary>
    public CampaignRegiment(ParsedCampaignRegiment parsedRegiment)
    {
        _RegimentId = parsedRegiment.regimentId;
        _Level = parsedRegiment.level;
        _StackSize = parsedRegiment.stackSize;
        _StarLevel = parsedRegiment.starLevel;
        _RegimentScore = parsedRegiment.regimentScore;
        _Abilities = parsedRegiment.abilities;
    }

    public String _RegimentId { get; private set; }
    public Int32 _Level { get; private set; }
    public Int32 _StackSize { get; private set; }
    public Int32 _StarLevel { get; private set; }
    public Double _RegimentScore { get; private set; }
    public String[] _Abilities { get; private set; }
}
