/*
 * Holds the parsed dynamic map elements, the props, for the battlefield visuals.
 */
using UnityEngine;

namespace BattleView.Loader
{
public class ParsedMapVisualsInformation
{
    public ParsedDynamicMapElement[] Props;
}
}
