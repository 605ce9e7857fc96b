/*
 * Unity component holding map selection strings as inspector-editable fields with defaults.
 */
using UnityEngine;

namespace BattleView
{
    public class MapConfiguration : MonoBehaviour
    {
        public string ContinentId = "C01";
        public string MapName = "PVE_C01_P01_S02";
        public string TerrainType = string.Empty;
        public string MaterialSwapId = "None";
    }
}
