/*
 * Describes one regiment in a battle: id, abilities, stack size, score, star level and level.
 */
using System.Collections.Generic;

public class PVSEMissionRegiment
{
    public string regimentId;
    public List<string> abilities;
    public int stackSize;
    public double regimentScore;
    public int starLevel;
    public int level; 
}
