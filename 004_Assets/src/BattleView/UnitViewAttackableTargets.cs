/*
 * Stores the view data source and unit view given to its constructor, and exposes a refresh method
 * that takes a unit's visual info.
 */
using BattleExtension;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using UnityEngine;

namespace BattleView
{
    public class UnitViewAttackableTargets
    {
        IViewDataSourceDelegate _source;
        BattleExtension.UnitView _unitView;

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
