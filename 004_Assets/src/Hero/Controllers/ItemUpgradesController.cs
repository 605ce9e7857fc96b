/*
 * Tracks running item upgrades on a timer queue and applies each finished upgrade's level to the
 * user's item state. On every user-model reload the queue is cleared and refilled from
 * user.queues.itemStates, with each entry wrapped with the last network round trip. When the queue
 * reports an upgrade complete, the entry is removed from the session queue and its level is
 * written to user.itemStates under the same id.
 */
using System.Collections.Generic;
using Hero.Models;
using Hero.Network;

namespace Hero.Controllers
{
    public class ItemState: IUpgradeQueueItem
    {
        public ParsedItemState itemState { get; private set;}
        float networkPingRoundtrip;

     
        public ItemState( ParsedItemState itemState , float networkPingRoundtrip)
        {
            this.itemState = itemState;
            this.networkPingRoundtrip = networkPingRoundtrip;
        }
        
        /// <summary>
        /// Brings the finish time forward by the rounded-up round trip plus one; for example,
        /// availableAt 1000 with a 0.3 round trip gives 998, and a round trip of 2.0 gives 997.
        /// </summary>
        public int GetAvailableAt()
        {
            return itemState.GetAvailableAt() - ((int)System.Math.Ceiling( networkPingRoundtrip ) + 1);
        }
    }

    public class ItemUpgradesController : IModelObserver
    {
        UserModel userModel;
        UpgradeQueue<ItemState> runningQueue = null;

        public ItemUpgradesController( UserModel userModel, ConfigModel configModel, TimerController timerController )
        {
            this.userModel = userModel;
            this.userModel.RegisterObserver( this );

            // The queue is driven by the shared timer controller and reports completions through
            // OnItemUpgradeCompleted.
            runningQueue = new UpgradeQueue<ItemState>( "itemupgrades" );
            runningQueue.Init( timerController );
            
            runningQueue._OnQueuedItemCompleted = OnItemUpgradeCompleted;
        }

        public void Dispose()
        {
            userModel.UnRegisterObserver(this);
        }

        /// <summary>
        /// Before the user model is initialised the existing queue is left untouched; afterwards it
        /// is cleared, so each reload rebuilds it fully.
        /// </summary>
        public void LoadTimersFromModel()
        {
            if ( !userModel.IsInitialized )
            {
                DebugLog.SilentWarning( "Reloading Timers but no session is set yet" );
                return;
            }

            runningQueue.Clear();

            if ( userModel.ParsedUserSession.user.queues != null && userModel.ParsedUserSession.user.queues.itemStates != null )
            {
                foreach( KeyValuePair<string, JsonParsedItemState> pair in userModel.ParsedUserSession.user.queues.itemStates )
                {
                    string itemId = pair.Key;
                    ItemState state = new ItemState( pair.Value , userModel.LastNetworkPingRoundtrip);

                    runningQueue.Add( itemId , state);
                }
            }
        }

        #region IModelObserver implementation
        public void OnModelReloaded(IModel model)
        {
            LoadTimersFromModel();
        }

        public void OnValueChanged(string keyPath, object Value)
        {
        }
        #endregion

        /// <summary>
        /// The queued state is fetched before the session entry is removed, so its level is still
        /// available to apply.
        /// </summary>
        void OnItemUpgradeCompleted( string itemUpgradeId )
        {
            ItemState upgrade = runningQueue.GetItem( itemUpgradeId );

            RemoveUpgradeFromQueue( itemUpgradeId, upgrade.itemState.GetItemId() );
            ApplyItemUpgradeToModel( itemUpgradeId, upgrade );
        }

        void ApplyItemUpgradeToModel( string itemUpgradeId, ItemState upgrade )
        {
            DebugLog.Info( "Finished Item Upgrade: itemupgradeId({0}).level={1}", new object[] { itemUpgradeId, upgrade.itemState.GetLevel() } );

            // The indexer throws KeyNotFoundException if user.itemStates has no entry for this
            // upgrade id.
            userModel.ParsedUserSession.user.itemStates[itemUpgradeId].SetLevel( upgrade.itemState.GetLevel() );
        }

        void RemoveUpgradeFromQueue( string itemUpgradeId, string itemId)
        {
            System.Collections.Generic.Dictionary<string, JsonParsedItemState> mItemStates = userModel.ParsedUserSession.user.queues.itemStates;

            // An id already missing from the session queue is ignored.
            if ( mItemStates.ContainsKey( itemUpgradeId ) )
            {
                mItemStates.Remove( itemUpgradeId );
            }
        }
    }
}
