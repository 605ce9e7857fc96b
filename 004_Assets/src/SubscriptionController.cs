/*
 * Acts as the PendingActionConsumer's delegate. The controller decides which subscription actions
 * count as current (unclaimed ones, the first in order) and what each one's data and resolve
 * command are. Init must follow InitDependencies, because the consumer is built from the stored
 * model and controllers. When the world map asks, a popup is queued for the current action. The
 * popup gets the configured shipment rewards and a callback that claims the action through the
 * consumer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Services.InAppPurchase;
using Hero.Controllers;
using Hero.Models;
using Hero.Network;
using Hero.Network.Endpoint;
using HeroUI.Presenter;
using Tutorial;

/// <summary>
/// The diamond subscription: its offer in the shop, and the pending actions the backend leaves when the
/// subscription ships its rewards or ends; the world map queues a popup for the current one, which claims it.
/// </summary>
public class SubscriptionController : IPendingActionConsumerDelegate
{
    /// <summary>
    /// The shop category in which the subscription's in-app purchase is looked up.
    /// </summary>
    private const string SUBSCRIPTION_SHOP_CATEGORY = "diamondShop";
    /// <summary>
    /// The key under which the configuration file lists the subscription's shipment rewards.
    /// </summary>
    private const string SUBSCRIPTION_ID = "diamonds.subscription.30days";

    private GameModel _gameModel;
    private ViewPresenter _viewPresenter;
    private ShopController _shopController;
    private NetworkController _networkController;
    private PendingActionsController _pendingActionsController;
    private PendingActionConsumer _pendingActionConsumer;

    public void InitDependencies(GameModel gameModel, ViewPresenter viewPresenter, ShopController shopController, TutorialController tutorialController,
                                 NetworkController networkController, PendingActionsController pendingActionsController,
                                 FeaturesUnlockController featuresUnlockController, TimerController timerController)
    {
        _gameModel = gameModel;
        _viewPresenter = viewPresenter;
        _shopController = shopController;
        _networkController = networkController;
        _pendingActionsController = pendingActionsController;
    }

    public void Init()
    {
        // Disposes any earlier consumer first, so calling Init again leaves only one consumer
        // registered as the user's observer.
        Cleanup();
        _pendingActionConsumer = new PendingActionConsumer();
        _pendingActionConsumer.InitDependencies(_gameModel, _networkController, _pendingActionsController, this);
        _pendingActionConsumer.Init(new[] { PendingActionType.SUBSCRIPTION_REWARDS, PendingActionType.SUBSCRIPTION_ENDED });
    }

    public void Cleanup()
    {
        if (_pendingActionConsumer != null)
        {
            _pendingActionConsumer.Dispose();
            _pendingActionConsumer = null;
        }
    }

    /// <summary>
    /// After this, InitDependencies must run again before Init, because the consumer is built from
    /// the stored references.
    /// </summary>
    public void Destroy()
    {
        Cleanup();
        _gameModel = null;
        _viewPresenter = null;
        _shopController = null;
        _networkController = null;
        _pendingActionsController = null;
    }

    /// <summary>
    /// The subscription's shop item and its store product; both null when the store does not offer it.
    /// </summary>
    public KeyValuePair<ShopItem, Product> GetSubscriptionFromId(string shopItemId)
    {
        return _shopController.GetInAppPurchases(FeatureType.Shop, SUBSCRIPTION_SHOP_CATEGORY)
            .FirstOrDefault(pair => pair.Key._Id == shopItemId);
    }

    public bool AppendOperationIfPendingAction(WorldMapPopupQueue popupQueue)
    {
        // Returns false before Init, after Cleanup, or when there is no queue to add to.
        if (_pendingActionConsumer == null || popupQueue == null)
        {
            return false;
        }

        var actionData = _pendingActionConsumer.CurrentPendingActionData;
        if (actionData == null)
        {
            return false;
        }

        // The flag is true only for an ended subscription. The rewards come from configuration,
        // not from the action. The popup is handed ClaimPendingAction so that it can claim the
        // action.
        popupQueue.AddPopup(new SubscriptionPendingActionPopupOperation(
            actionData.Action.actionType == PendingActionType.SUBSCRIPTION_ENDED.ActionType,
            _viewPresenter.GetSubscription(), GetShipmentRewards(), ClaimPendingAction));
        return true;
    }

    #region IPendingActionConsumerDelegate

    public bool ActionFilter(ParsedPendingAction action)
    {
        // Dropping claimed actions is what moves the consumer on to the next action once
        // ClaimPendingAction marks the current one claimed.
        return action.state != PendingActionState.Claimed;
    }

    public ParsedPendingAction GetNextAction(ParsedPendingAction[] actions)
    {
        // The consumer calls this only with a non-empty array, so the first action in the pending
        // actions controller's order is picked.
        return actions[0];
    }

    public IPendingActionData GetActionData(ParsedPendingAction action)
    {
        // The day is 0 when the action has no details or no "rewardedDay" key. Convert.ToInt32
        // accepts a boxed number of another numeric type, such as a long 3.
        object day;
        return new SubscriptionActionAndReward
        {
            Action = action,
            Day = action.details != null && action.details.TryGetValue("rewardedDay", out day) ? Convert.ToInt32(day) : 0
        };
    }

    public HeroMessage GetResolveActionCommand(IPendingActionData actionStruct)
    {
        // The resolve command carries the stored user id and the action's uuid.
        return new CollectSubscriptionRewards(IdentityPreferences.GetIdentity("userId"), actionStruct.Action.uuid);
    }

    #endregion

    private void ClaimPendingAction()
    {
        if (_pendingActionConsumer != null)
        {
            // Passes no callback, so nothing runs here once the backend confirms.
            _pendingActionConsumer.ClaimPendingAction(null);
        }
    }

    private List<Reward> GetShipmentRewards()
    {
        // Empty when the configuration has no subscriptions or none under SUBSCRIPTION_ID. One
        // executor is shared by all the rewards built in a call.
        var rewards = new List<Reward>();
        ParsedSubscriptionConfig config;
        if (_gameModel.Config.ConfigFile.subscriptions != null
            && _gameModel.Config.ConfigFile.subscriptions.TryGetValue(SUBSCRIPTION_ID, out config))
        {
            var rewardActionExecutor = new RewardActionExecutor();
            foreach (var parsedReward in config.rewards)
            {
                rewards.Add(new Reward(parsedReward, rewardActionExecutor));
            }
        }
        return rewards;
    }
}
