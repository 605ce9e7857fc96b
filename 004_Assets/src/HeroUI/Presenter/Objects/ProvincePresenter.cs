/*
 * Wraps a ProvinceController.Province for the UI and relays its unlock events from the presenter
 * source to UI observers. The presenter registers itself with the source only while someone is
 * listening. The first ListenUnlocking registers it, and the UnlistenUnlocking that empties the
 * observer list unregisters it. FinishedUnlock, FinishedDiscovery and RemainingTimeChanged then
 * forward to every observer still listening. State is set once in the constructor and never
 * changes afterwards.
 */
using HeroUI.Presenter.Observers;
using System.Collections.Generic;
using HeroLinq;

namespace HeroUI.Presenter.Objects
{
    public class ProvincePresenter : IProvincePresenter, IWaitingTimeObserver, IProvinceUnlockingObserver
    {
        private ProvinceController.Province _province;
        private IPresenterSource _presenterSource;

        /// <summary>
        /// Observers relayed to by the callbacks below; its emptiness decides whether this
        /// presenter stays registered with the source.
        /// </summary>
        private List <IProvinceUnlockingObserver> _unlockingObservers;

        public ProvincePresenter(ProvinceController.Province province, ProvinceState state, IPresenterSource presenterSource)
        {
            _province = province;
            _presenterSource = presenterSource;
            State = state;

            _unlockingObservers = new List <IProvinceUnlockingObserver>();
        }

        #region IProvincePresenter implementation

        public string Id
        {
            get
            {
                return _province._Id;
            }
        }

        public string ContinentId
        {
            get
            {
                return _province._ContinentId;
            }
        }

        public string Icon
        {
            get
            {
                // The same icon name is returned for every province.
                return "province_exploration";
            }
        }

        public ProvinceType Type
        {
            get
            {
                return _province._Type;
            }
        }

        /// <summary>
        /// Asks the source on every read; no waiting-time presenter is cached here.
        /// </summary>
        public IWaitingTimePresenter CurrentUnlocking
        {
            get
            {
                return _presenterSource.GetUnlockingTimeForProvince(this);
            }
        }

        public ProvinceState State
        {
            get;
            private set;
        }

        public ICostPresenter ExploreCost
        {
            get
            {
                // A new CostPresenter is built on each read.
                return new CostPresenter(_province.Cost);
            }
        }

        public int ExplorationDuration
        {
            get 
            {
                return _province._UnlockTime;
            }
        }

        public IEnumerable<string> ShiresInProvince
        {
            get
            {
                // Returns a deferred Select, so the shire ids are read from the province each time
                // the result is enumerated.
                return _province._Shires.Select(shire => shire._Id);
            }
        }

        public void ListenUnlocking(IProvinceUnlockingObserver observer)
        {
            // Duplicates are ignored, and registration with the source happens only on the
            // transition from zero observers to one.
            if(!_unlockingObservers.Contains(observer))
            {
                _unlockingObservers.Add(observer);

                if(_unlockingObservers.Count == 1)
                {
                    _presenterSource.RegisterProvinceUnlocking(this);
                }
            }
        }

        public void UnlistenUnlocking(IProvinceUnlockingObserver observer)
        {
            // Removing an observer that was never added is a no-op; unregistering happens only
            // when the count drops to zero.
            if(_unlockingObservers.Contains(observer))
            {
                _unlockingObservers.Remove(observer);

                if(_unlockingObservers.Count == 0)
                {
                    _presenterSource.UnregisterProvinceUnlocking(this);
                }
            }
        }

        #endregion

        public void FinishedUnlock()
        {
            // Forwards to every current observer in the order they were added.
            _unlockingObservers.ForEach(o =>
                o.FinishedUnlock());
        }

        public void FinishedDiscovery()
        {
            _unlockingObservers.ForEach(o =>
                o.FinishedDiscovery());
        }

        public void RemainingTimeChanged()
        {
            _unlockingObservers.ForEach(o =>
                o.RemainingTimeChanged());
        }
    }
}
