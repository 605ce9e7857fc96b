/*
 * Keeps the forge's timing listeners informed by registering with the presenter source in two
 * ways. It registers once for the start of every item's fusion, and it registers a waiting time
 * for whichever item is fusing at the moment. The source calls back OnItemFusingStarted, which
 * tells the start listeners and arms a wait for the new item. The source also calls
 * RemainingTimeChanged, which passes each tick to the fusing listeners until no item is upgrading.
 * At that point FusingFinished drops the wait and tells the fusing listeners. Each loop walks a
 * copy of its list, so a listener may unregister itself inside its callback.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter
{
    // The forge's status for the screens: tells its listeners when an item starts fusing, each second of the
    // fusing, and when no item is fusing any more.
    public class ForgeStatusObserver : IForgeStatusPresenter
    {
        private PresenterSource _source;
        private List<IItemStartFusingObserver> _startObservers = new List<IItemStartFusingObserver>();
        private List<IItemFusingObserver> _fusingObservers = new List<IItemFusingObserver>();

        public ForgeStatusObserver(PresenterSource source)
        {
            _source = source;
            _source.RegisterFusionStartOfAllItems(this);
            // Picks up an item that is already fusing when the observer is built, so its time is
            // reported without waiting for a new start.
            WatchFusingItem();
        }

        public bool IsAnyItemUpgrading
        {
            get { return _source.IsAnyItemUpgrading(); }
        }

        public void RegisterStartFusingObserver(IItemStartFusingObserver listener)
        {
            if (!_startObservers.Contains(listener))
            {
                _startObservers.Add(listener);
            }
        }

        public void UnRegisterStartFusingObserver(IItemStartFusingObserver listener)
        {
            _startObservers.Remove(listener);
        }

        public void RegisterFusingObserver(IItemFusingObserver listener)
        {
            if (!_fusingObservers.Contains(listener))
            {
                _fusingObservers.Add(listener);
            }
        }

        public void UnRegisterFusingObserver(IItemFusingObserver listener)
        {
            _fusingObservers.Remove(listener);
        }

        public void OnItemFusingStarted()
        {
            foreach (var observer in new List<IItemStartFusingObserver>(_startObservers))
            {
                observer.OnItemFusingStarted();
            }
            // Arms the wait for the item that has just started, using the fusing time the source
            // gives for it.
            WatchFusingItem();
        }

        public void RemainingTimeChanged()
        {
            // A tick that comes after the last item stopped upgrading is turned into the finish,
            // and it is not passed on as a time change.
            if (!IsAnyItemUpgrading)
            {
                FusingFinished();
                return;
            }
            foreach (var observer in new List<IItemFusingObserver>(_fusingObservers))
            {
                observer.RemainingTimeChanged();
            }
        }

        public void FusingFinished()
        {
            // The wait is dropped before the listeners hear of the finish; only a new start,
            // through WatchFusingItem, registers it again.
            _source.UnregisterWaiting(this);
            foreach (var observer in new List<IItemFusingObserver>(_fusingObservers))
            {
                observer.FusingFinished();
            }
        }

        private void WatchFusingItem()
        {
            IItemPresenter item = _source.GetFusingItem();
            // The source returns null when nothing is fusing, and then no wait is registered.
            if (item != null)
            {
                _source.RegisterWaitingTime(_source.GetFusingTimeForItem(item), this);
            }
        }
    }
}
