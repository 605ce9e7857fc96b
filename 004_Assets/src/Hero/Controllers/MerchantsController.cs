/*
 * Connects the user's merchant data in the game model to two backend requests: buying an item, and
 * reloading the merchant either paid or free. The controller observes the user model. Each model
 * reload reschedules a timer named "merchant.remaining_time" that fires at the merchant's
 * regenerationTime and asks for a free reload. A change at the "user.merchant" key path is
 * forwarded to the actions registered through ListenReload. On success, both requests apply the
 * returned state diff to the user, notify observers and run the safe-controllers reload command.
 * The reload callback also rearms the timer.
 */
using System;
using Alsanor.LitJSON;
using Hero.Controllers;
using Hero.Models;
using Hero.Network;

namespace Hero.Controllers
{
    /// <summary>
    /// Defines an interface to blueprint each Merchant controller api.
    /// </summary>
    public interface IMerchantActions
    {
        ParsedMerchant GetMerchant();
        void BuyMerchantItem(string itemId);
        /// <summary>
        /// paying selects a paid reload (true) or a free one (false); the timer path always passes
        /// false.
        /// </summary>
        void ReloadMerchant(bool paying);
        ParsedShopConfigCost GetRegenerationCost();
        void ListenReload(Action action);
        void UnlistenReload(Action action);
    }

    /// <summary>
    /// Controller that buys merchant items and reloads the merchant through the backend.
    /// </summary>
    public class MerchantsController : IMerchantActions, IModelObserver
    {
        private GameModel       _gameModel;
        private TimerController  _timerController;
        private FeaturesUnlockController _featuresController = null;

        /// <summary>
        /// Multicast delegate built from ListenReload and UnlistenReload. It is null when nobody
        /// listens.
        /// </summary>
        private Action _reloadListeners;

        /// <summary>
        /// The same key path is used to register for changes and to filter them in OnValueChanged.
        /// </summary>
        private static string KEYPATH_MERCHANT = "user.merchant";

        public void ListenReload(Action action)
        {
            _reloadListeners += action;
        }

        public void UnlistenReload(Action action)
        {
            _reloadListeners -= action;
        }

        public MerchantsController(GameModel gameModel, FeaturesUnlockController featuresController, TimerController timerController)
        {
            _gameModel = gameModel;
            // Registers twice: as a general observer for OnModelReloaded, and again for the
            // merchant key path so that OnValueChanged fires.
            _gameModel.User.RegisterObserver(this);
            _timerController = timerController;
            _featuresController = featuresController;
            _gameModel.User.RegisterObserverForKeyPath(this, KEYPATH_MERCHANT);
        }
        
        private void ScheduleMerchantRegeneration()
        {
            // While the Merchant feature is locked, no regeneration timer is ever set.
            if (_featuresController.IsFeatureUnlocked(FeatureType.Merchant))
            {
                ParsedMerchant merchant = GetMerchant();
                if (merchant != null)
                {
                    // Clears any earlier event with this name first, so repeated model reloads
                    // leave only one pending regeneration.
                    _timerController.UnScheduleEvent("merchant.remaining_time");
                    // Seconds left until regeneration. For example, regenerationTime 1000 with a
                    // current Unix time of 940 gives 60.
                    float sToReload = merchant.regenerationTime - TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
                    _timerController.ScheduleEvent(sToReload, OnMerchantTimeout, 0.0, "merchant.remaining_time");
				}
            }
        }

        private void OnMerchantTimeout()
        {
            // A timer-driven reload is always the free variant.
            ReloadMerchant(false);
        }

        public void Dispose()
        {
            _gameModel.User.UnRegisterObserver(this);
        }

        private void ReplaceDataFromModel()
        {
            // Model reloads can arrive before a session exists; in that case nothing is scheduled.
            if (_gameModel.User.ParsedUserSession != null)
            {
                ScheduleMerchantRegeneration();
            }
        }

        public ParsedShopConfigCost GetRegenerationCost()
        {
            // The cost lives in transientState rather than on the merchant itself. This expects a
            // loaded session and returns null when no transient merchant is present.
            if (_gameModel.User.ParsedUserSession.user.transientState.merchant != null)
            {
                return _gameModel.User.ParsedUserSession.user.transientState.merchant.regenerationCost;
            }
            return null;
        }

        public ParsedMerchant GetMerchant()
        {
            // Reads the session directly, so it must only be called once ParsedUserSession is set.
            return _gameModel.User.ParsedUserSession.user.merchant;
        }

        public void BuyMerchantItem (string itemId)
        {
            // User id comes from stored identity preferences, with null as the fallback.
            var uuid = IdentityPreferences.GetIdentity (IdentityPreferences.Keys.userId, null);
            var request = new BuyMerchantItem (uuid, itemId);

            DebugLog.AddBreadcrumb ("[Network Merchant] Making Request:" + request.Endpoint + ". Payload:" +
                JsonMapper.ToJson(request.Payload).ToString());

            var requestTime = HeroTime.UtcNowUnixFractionalSeconds;
            GameFlowManager._NetworkPopupSender.Send<ParsedUserStateDiff> (
                request,
                (ParsedUserStateDiff state) =>
            {
                // The diff is applied before NotifyModelReloaded so observers read the updated
                // user state, and the safe controllers reload after that.
                state.applyToUserState (_gameModel.User.ParsedUserSession.user, _gameModel);
                _gameModel.User.NotifyModelReloaded ();
                Commands.CommandsFactory.ReloadSafeControllersCommand().Execute();
    
            }, null, null);
        }

        public void ReloadMerchant (bool paying)
        {
            var uuid = IdentityPreferences.GetIdentity (IdentityPreferences.Keys.userId, null);
            // The flag is sent as bool.ToString(), so the payload carries "True" or "False".
            var request = new ReloadMerchant (paying.ToString(), uuid);

            DebugLog.AddBreadcrumb ("[Network Merchant] Making Request:" + request.Endpoint + ". Payload:" +
                JsonMapper.ToJson(request.Payload).ToString());

            var requestTime = HeroTime.UtcNowUnixFractionalSeconds;
            GameFlowManager._NetworkPopupSender.Send<ParsedUserStateDiff> (
                request,
                (ParsedUserStateDiff state) =>
            {
                state.applyToUserState (_gameModel.User.ParsedUserSession.user, _gameModel);
                _gameModel.User.NotifyModelReloaded ();
                Commands.CommandsFactory.ReloadSafeControllersCommand().Execute();
                // Rearms the timer from the merchant data that the diff just replaced.
                ScheduleMerchantRegeneration();
            }, null, null);
        }
            
        public void OnModelReloaded (IModel model)
        {
            ReplaceDataFromModel();
        }

        public void OnValueChanged(string keyPath, object Value)
        {
            // Other key paths are ignored. The null-conditional call covers the case with no
            // listeners.
            if (keyPath == KEYPATH_MERCHANT)
            {
                _reloadListeners?.Invoke();
            }
        }
    }
}
