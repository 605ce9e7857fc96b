/*
 * Pairs a tile item with its 3D view and the holder object that positions it, and gives it a queue
 * of battle info texts. The queue is created on first use and shown at the view's root transform.
 * Removing or failing the item only sets an animator flag on the view.
 */
using BattleLogic.Tiles;
using UnityEngine;

namespace BattleExtension
{
    public class TileItemView
    {
        public TileItemView(TileItem item, TIleItem3dView view, GameObject holder)
        {
            this._item = item;
            this._view = view;
            this._holder = holder;
        }

        /// <summary>
        /// Created on the first read and reused afterwards, so StartQueue and every other caller
        /// share one queue.
        /// </summary>
        public BattleInfoText.BITQueue BITQueue
        {
            get
            {
                if (_bitQueue == null)
                {
                    _bitQueue = BattleInfoText.BITSystem.CreateNewQueue();
                }

                return _bitQueue;
            }
        }

        public void StartQueue()
        {
            BattleInfoText.BITSystem.StartQueue(BITQueue, _view.GetRootTransform());
        }

        public void SetPosition(Vector3 position)
        {
            _holder.transform.position = position;
            // A zero translation, so the holder stays at the position just assigned.
            _holder.transform.Translate(0, 0, 0);
        }

        public void Remove()
        {
            _view.Animate();
        }

        public void Fail()
        {
            _view.Fail();
        }

        private TileItem _item;
        private TIleItem3dView _view;
        private GameObject _holder;

        private BattleInfoText.BITQueue _bitQueue;
    }
}
