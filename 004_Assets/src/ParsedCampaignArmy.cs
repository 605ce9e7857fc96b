/*
 * Army and campaign regiment records of regiment id and abilities; campaign regiments default to
 * level 1 and stackSize -1.
 */
using System;

public class ParsedCampaignArmy
{
    public Int32 stacksize;
    public String regimentId = String.Empty;
    public String[] abilities = new String[0];
}

public class ParsedCampaignRegiment
{
    public Double regimentScore;
    public Int32 starLevel;
    public Int32 stackSize = -1;
    public String regimentId = String.Empty;
    public String[] abilities = new String[0];
    public Int32 level = 1;
}
