/*
 * Groups one player's unit views with the player's id, index and hero player. StartTurn and
 * EndTurn pass the turn change to every unit in the list.
 */
using System.Collections.Generic;
using BattleExtension;
using BattleLogic;

namespace BattleView.Players {
    public class PlayerView {
        private string _id;
        private int _index;
        private List<UnitView> _units;
        private BaseHeroPlayer _player;

        public int Index {
            get { return _index; }
        }

        public BaseHeroPlayer Player {
            get { return _player; }
        }

        public PlayerView(string id, BaseHeroPlayer player, int index) {
            _id = id;
            _units = new List<UnitView>();
            _index = index;
            _player = player;
        }

        public void AddUnit(UnitView unitView) {
            _units.Add(unitView);
        }

        public void RemoveUnit(UnitView unitView) {
            // This removes only the first matching entry and does nothing if the unit is absent.
            _units.Remove(unitView);
        }

        public IEnumerable<UnitView> GetUnits() {
            // The live list is returned, so adding or removing units while a caller enumerates it
            // throws.
            return _units;
        }

        public string GetId() {
            return _id;
        }

        public void EndTurn() {
            foreach (var unit in _units) {
                unit.MarkUsed();
            }
        }

        public void StartTurn() {
            foreach (var unit in _units) {
                unit.StartTurn();
            }
        }
    }
}
