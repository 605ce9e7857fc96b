using UnityEngine;
using BattlefieldAnimation;

namespace BattleView.Loader
{
public class ParsedMapVisualsInformation
{
    public ParsedDynamicMapElement[] Props;
}
}
