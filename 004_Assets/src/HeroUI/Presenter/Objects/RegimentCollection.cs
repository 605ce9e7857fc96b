/*
 * Aggregates the player's owned regiments for the UI. The counts are recomputed from the presenter
 * source on every read, while recovery is tracked by an integer counter. The constructor listens
 * to each regiment that is recovering at that moment, counts it, and registers with the source for
 * purchase events. Acting as the recovery observer of those regiments, the collection relays
 * partial recovery and time changes to its own observers. On each full recovery it decrements the
 * counter and clears its observers once the count reaches zero. Purchase events are relayed to
 * observers added with ListenPurchase.
 */
using System.Collections;
using System.Collections.Generic;
using HeroUI.Presenter.Observers;
using HeroLinq;
using System;
using BattleLogic.Units;

namespace HeroUI.Presenter.Objects
{
    public class RegimentCollection : IRegimentCollection, IWaitingTimeObserver, IRegimentPurchaseObserver, IRegimentRecoveringObserver
    {
        private IPresenterSource _source;
        /// <summary>
        /// Number of regiments this collection is listening to for recovery;
        /// IsAnyRegimentRecovering and the immediate StartRecovery in ListenRecovery depend on it.
        /// </summary>
        private int _recoveringUnits = 0;
        
        private List <IRegimentRecoveringObserver> _recoveringObservers = new List <IRegimentRecoveringObserver>();
        private List <IRegimentPurchaseObserver> _purchaseObservers = new List <IRegimentPurchaseObserver>();

        public RegimentCollection (IPresenterSource source)
        {
            _source = source;

            IEnumerable <IRegimentPresenter> regiments = _source.GetPlayerOwnedRegiments(true);

            foreach(IRegimentPresenter reg in regiments)
            {
                // Only regiments recovering at construction time are listened to and counted here.
                if(reg.IsRecovering)
                {
                    reg.ListenRecovery(this);
                    _recoveringUnits++;
                }
            }

            _source.RegisterRegimentPurchase(this);
        }

        #region IRegimentCollection implementation

        public bool IsAnyRegimentRecovering
        {
            get
            {
                return _recoveringUnits > 0;
            }
        }

        public int NumSickRegiments
        {
            get
            {
                // A regiment counts as sick when its current stack size is zero or below.
                return _source.GetPlayerOwnedRegiments(true)
                    .Select(reg=>(reg.CurrentStackSize <= 0) ? 1 : 0).Sum();
            }
        }
        
        public int NumExpeditionRegiments
        {
            get
            {
                return _source.GetPlayerOwnedRegiments(true)
                    .Select(reg=>reg.OnExpedition ? 1 : 0).Sum();
            }
        }

        public int NumAvailableRegiments
        {
            get
            {
                int total		 = NumTotalRegiments;
                int sick         = NumSickRegiments;
                int expedition   = NumExpeditionRegiments;

                // For example, with 10 total, 2 sick and 1 on expedition, 7 are available.
                return total - sick - expedition;
            }
        }

        public int NumTotalRegiments
        {
            get
            {
                // Every regiment whose State is not Locked is counted.
                return _source.GetPlayerOwnedRegiments(true)
                    .Where(reg=>!(reg.State == RegimentState.Locked)).Count();
            }
        }

        public int TotalSoldiersToRecover
        {
            get
            {
                int total = 0;
                IEnumerable <IRegimentPresenter> regiments = _source.GetPlayerOwnedRegiments(true);
                
                foreach(IRegimentPresenter reg in regiments)
                {
                    if(reg.IsRecovering)
                    {
                        // Adds the soldiers missing from each recovering regiment: full stack 100
                        // and current 60 contribute 40.
                        total += (reg.RecoveredStackSize - reg.CurrentStackSize);
                    }
                }
                        
                return total;
            }
        }

        public void ListenRecovery(IRegimentRecoveringObserver observer)
        {
            if(!_recoveringObservers.Contains(observer))
            {
                _recoveringObservers.Add(observer);
            }

            // notify as soon as possible if there is a regiment in a state
            if(_recoveringUnits > 0)
            {
                // Sends StartRecovery right away whenever any unit is recovering, even to an
                // observer that was already registered.
                observer.StartRecovery();
            }
        }

        public void UnlistenRecovery(IRegimentRecoveringObserver observer)
        {
            if(_recoveringObservers.Contains(observer))
            {
                _recoveringObservers.Remove(observer);
            }
        }

        public void ListenPurchase(IRegimentPurchaseObserver observer)
        {
            if(!_purchaseObservers.Contains(observer))
            {
                _purchaseObservers.Add(observer);
            }
        }

        public void UnlistenPurchase(IRegimentPurchaseObserver observer)
        {
            if(_purchaseObservers.Contains(observer))
            {
                _purchaseObservers.Remove(observer);
            }
        }

        #endregion

        #region IRegimentRecoveringObserver implementation

        /// <summary>
        /// Notifications are sent from ListenRecovery instead.
        /// </summary>
        public void StartRecovery ()
        {
            // do nothing here - units recovering counter is incremented before on purchase 
            // when there was no recovering unit

            // when there are more recovering units recovery observers are already
            // notified
        }

        public void PartialRecovery ()
        {
            _recoveringObservers.ForEach(o=>
                o.PartialRecovery());
        }

        public void FullRecovery ()
        {
            // Runs once per full recovery of a listened regiment, so it counts down the regiments
            // added in the constructor.
            _recoveringUnits--;

            // Iterates a copy so observers can unlisten during FullRecovery.
            new List<IRegimentRecoveringObserver>(_recoveringObservers).ForEach(o=>
                o.FullRecovery());

            if(_recoveringUnits <= 0)
            {
                // After the last recovering unit finishes, all observers are dropped and must
                // listen again to hear about later recoveries.
                _recoveringObservers.Clear();
            }
        }

        public void RemainingTimeChanged ()
        {
            _recoveringObservers.ForEach(o=>
                o.RemainingTimeChanged());
        }

        #endregion

        #region IRegimentPurchaseObserver implementation

        public void OnRegimentPurchase (string regimentId)
        {
            _purchaseObservers.ForEach(o=>
                o.OnRegimentPurchase(regimentId));
        }

        #endregion
        
        public IRecoveringWaitingTimePresenter Recovery
        {
            get
            {
                return _source.GetRecoveryAll();
            }
        }
    }
}
