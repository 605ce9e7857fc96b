/*
 * Nests a holder class that keeps the view data source and unit view handed to its constructor,
 * and offers a refresh method that takes a unit's visual info.
 */
using BattleExtension;
using BattleExtensions.Runner;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using UnityEngine;
using BattleView;
namespace AssemblyCSharp
{
    public class UnitViewDecimateTargets
    {
        public class UnitViewAttackableTargets
        {
            private IViewDataSourceDelegate _source;
            private BattleExtension.UnitView _unitView;
            private BattleRunner _runner;

            /// <summary>
            /// Both arguments are stored exactly as passed, with no null checks.
            /// </summary>
            public UnitViewAttackableTargets(IViewDataSourceDelegate source, BattleExtension.UnitView unitView)
            {
                _source = source;
                _unitView = unitView;
            }

            public void Refresh(IUnitVisualInfo info)
            {
            }
        }
    }
}
