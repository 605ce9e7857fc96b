/*
 * An item lying on a tile, known by a string id; when it is run for a BaseUnit it emits a
 * CollectItemEvent through the optional dispatcher.
 */
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
    public class TileItem
    {
        string _itemId;
        GameStateEventDispatcher EventDispatcher;

		public TileItem(string id, GameStateEventDispatcher dispatcher = null)
        {
            _itemId = id;
            EventDispatcher = dispatcher;
        }

        public string ItemId{ get { return _itemId; } }

        public void ExecuteFor(TileObject unit)
        {
            // Without a dispatcher, or for an object that is not a BaseUnit, nothing happens.
            if (EventDispatcher != null && unit is BaseUnit)
            {
                var collectEvent = new CollectItemEvent();
                collectEvent.Item = this;
                collectEvent.Unit = (BaseUnit)unit;
                EventDispatcher.EmitEvent(collectEvent);
            }

        }
    }
}
