/*
 * Wraps a private array of tile configurations.
 */
using UnityEngine;
using BattleExtension.Configuration;

namespace BattleView
{
    public class MyArray {
        TileConfiguration[] myArray;
    }
}
