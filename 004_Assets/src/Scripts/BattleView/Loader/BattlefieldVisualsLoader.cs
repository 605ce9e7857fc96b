using UnityEngine;
using BattlefieldAnimation;
using Zenject;

namespace BattleView.Loader
{
public class ParsedMapVisualsInformation
{
    public ParsedDynamicMapElement[] Props;
}
}
