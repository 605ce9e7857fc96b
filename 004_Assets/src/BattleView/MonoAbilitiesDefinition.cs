using System;
using BattleExtension.Configuration;

namespace BattleView {
    // The abilities of a unit set up in the editor: the same fields as the configuration gives them.
    [Serializable]
    public class MonoAbilitiesDefinition : ParsedAbilitiesConfig {
    }
}
