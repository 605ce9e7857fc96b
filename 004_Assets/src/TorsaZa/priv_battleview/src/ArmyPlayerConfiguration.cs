using UnityEngine;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleExtension.Ability;

namespace BattleView {
    public class ArmyPlayerConfiguration : MonoPlayerConfiguration
    {
        public string ArmyName = "army_002";
    }
}
