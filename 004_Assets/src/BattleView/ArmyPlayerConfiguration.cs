/*
 * Extends the player configuration component with an editable army name field.
 */
using UnityEngine;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;

namespace BattleView {
    public class ArmyPlayerConfiguration : MonoPlayerConfiguration
    {
        public string ArmyName = "army_002";
    }
}
