using System;
using BattleExtension.Configuration;
using BattleLogic.Units;

namespace BattleView
{
    // Builds the view of a unit (a regiment or an environment unit) on its tile; onModelLoaded gets it once its model is loaded.
    public interface IUnitViewFactory
    {
        /// <summary>
        /// Environment units are built without a player index. Regiments get their player's index
        /// as well as their own.
        /// </summary>
        void BuildView(IEnvironmentUnitDefinition definition, BaseUnit unit, int unitIndex, TileView tileView,
            TimerController timerController, float highestDamage, Action<BattleExtension.UnitView> onModelLoaded);

        void BuildView(IUnitViewDefinition definition, BaseUnit unit, int playerIndex, int unitIndex, TileView tileView,
            TimerController timerController, float highestDamage, Action<BattleExtension.UnitView> onModelLoaded);
    }
}
