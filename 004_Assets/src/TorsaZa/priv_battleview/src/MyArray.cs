using UnityEngine;
using BattleExtension.Configuration;
using BattleLogic.Query;

namespace BattleView
{
    public class MyArray {
        TileConfiguration[] myArray;
    }
}
