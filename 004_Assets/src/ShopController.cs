/*
 * Keeps the shop catalogue and runs two purchase paths: purchases of shop items through a server
 * request, and in-app purchases through the store. LoadShopFromConfig fills two maps, one keyed by
 * shop item id and one by platform-adjusted id. LoadShopDetailsFromState later pushes per-user
 * details into those items. Both paths end in OnServerConfirmPurchase, which redeems the rewards
 * stored in the user state under the transaction id. In-app store events reach the nested handler,
 * which keeps the last backend-confirmed user state and transaction id for the success event. The
 * handler's popups use the factory and presenter passed to Init, so Init has to run before store
 * events arrive.
 */
using HeroUI.Presenter.Objects;
using System;
using System.Collections.Generic;
using Hero.Models;
using Commands;
using Alsanor.Services.InAppPurchase;
using Alsanor.Services.ErrorAnalytics;
using Alsanor.LitJSON;
using Hero.Network;
using Hero.InAppPurchase;
using HeroUI.Presenter.Observers;
using HeroUI;
using HeroUI.Presenter;
using HeroLinq;

public class ShopController
{
    /// <summary>
    /// Items keyed by their _Id. When two configs share an id, the first one loaded is kept.
    /// </summary>
    private Dictionary<string, ShopItem> _shopItems = new Dictionary<string, ShopItem>();
    /// <summary>
    /// The same items keyed by PlatformAdjustedId, so store product ids can be mapped back to shop
    /// items. The first item per adjusted id is kept.
    /// </summary>
    private Dictionary<string, ShopItem> _platformAdjustedShopItemMap = new Dictionary<string, ShopItem>();
    private Dictionary<string, int> _purchaseHistory = new Dictionary<string, int>();
    private SupplyController _supplyController;
    private FeaturesUnlockController _unlocksController;
    /// <summary>
    /// Called by OnServerConfirmPurchase after each confirmed purchase of a known item. The token's
    /// rewards stay unloaded when no redeemable matched the transaction id.
    /// </summary>
    private Action<ShopItem, RewardToken> _onShopItemBought;
    private IRewardActionExecutor _rewardActionPresenter;
    private UserModel userModel;
    private InAppPurchaseController inAppPurchaseController;
    private InAppPurchaseTransactionHandler inAppTransactionObserver;
    private ITransactionObserver defaultTransactionVisualizer;
    private IPopupFactory popupFactory;
    private IViewPresenter viewPresenter;
    private GameModel _gameModel;

    public ShopController(SupplyController supplyController, FeaturesUnlockController unlocksController,
        IRewardActionExecutor rewardActionPresenter, Hero.Network.Server server, GameModel gameModel)
    {
        _supplyController = supplyController;
        _unlocksController = unlocksController;
        _rewardActionPresenter = rewardActionPresenter;
        _gameModel = gameModel;

        // The handler gets a back-reference so store events can resolve shop items and call
        // OnServerConfirmPurchase. It is also handed to InAppPurchaseController below as that
        // controller's observer.
        inAppTransactionObserver = new InAppPurchaseTransactionHandler(this);
        inAppPurchaseController = new InAppPurchaseController(gameModel, GameFlowManager._NetworkController, GameFlowManager._TrackingController, inAppTransactionObserver);
        userModel = gameModel.User;
    }

    public Dictionary<string, ShopItem> _ShopItems
    {
        get { return _shopItems; }
    }
    public Dictionary<string, int> _PurchaseHistory
    {
        get { return _purchaseHistory; }
    }

    public Action<ShopItem, RewardToken> _OnShopItemBought
    {
        get { return _onShopItemBought; }
        set { _onShopItemBought = value; }
    }

    /// <summary>
    /// Fired by HandleIapProductsLoadedEvent, which the handler calls on both successful and failed
    /// store initialization, so listeners hear about either outcome.
    /// </summary>
    public Action _OnInAppPurchaseProductsLoaded { get; set; }

    /// <summary>
    /// Must be called before any in-app transaction, because the handler shows its waiting, success
    /// and failure popups through these two objects.
    /// </summary>
    public void Init(IPopupFactory popupFactory, IViewPresenter viewPresenter)
    {        
        this.popupFactory = popupFactory;
        this.viewPresenter = viewPresenter;
        inAppTransactionObserver.Init(this.popupFactory, this.viewPresenter);
    }

    /// <summary>
    /// Empties every map and drops the bought callback, but leaves inAppPurchaseController and the
    /// handler in place.
    /// </summary>
    public void Destroy()
    {
        _supplyController = null;
        _unlocksController = null;

        _shopItems.Clear();
        _platformAdjustedShopItemMap.Clear();
        _purchaseHistory.Clear();
        _onShopItemBought = null;
    }

    /// <summary>
    /// Rebuilds both maps from scratch. Example: take two configs that both produce id "a" but have
    /// different platform-adjusted ids. The second is logged and left out of _shopItems, yet it is
    /// still added to the adjusted map.
    /// </summary>
    public void LoadShopFromConfig(ParsedShopChest[] shopChests)
    {
        _shopItems.Clear();
        _platformAdjustedShopItemMap.Clear();

        foreach (ParsedShopChest config in shopChests)
        {
            ShopItem shopItem = new ShopItem(config);

            if (!_shopItems.ContainsKey(shopItem._Id))
            {
                _shopItems.Add(shopItem._Id, shopItem);
            }
            else
            {
                DebugLog.Info("Shop item config already exists: {0}", config.id);
            }
            
            // This check is independent of the id check above. That is why a duplicate-id item can
            // still enter this map.
            if(!_platformAdjustedShopItemMap.ContainsKey(shopItem.PlatformAdjustedId))
            {
                _platformAdjustedShopItemMap.Add(shopItem.PlatformAdjustedId, shopItem);
            }
        }
    }

    /// <summary>
    /// Only updates items already loaded from config, so it must run after LoadShopFromConfig.
    /// Unknown ids are logged and skipped. Items missing from the dictionary keep their current
    /// details.
    /// </summary>
    public void LoadShopDetailsFromState(Dictionary<string, ParsedShopItemDetails> shopItemDetails)
    {
        foreach (string id in shopItemDetails.Keys)
        {
            if (_shopItems.ContainsKey(id))
            {
                ParsedShopItemDetails details = shopItemDetails[id];
                ShopItem shopItem = _shopItems[id];

                shopItem.LoadDetails(details);
            }
            else
            {
                DebugLog.Warning("Loading a shop detail '{0}' that doesn't exist on config", id);
            }
        }
    }

    /// <summary>
    /// The store refresh happens only while the Shop feature is unlocked; otherwise the call does
    /// nothing.
    /// </summary>
    public void ReloadInAppPurchaseProducts()
    {
        if (_unlocksController.IsFeatureUnlocked(FeatureType.Shop))
        {
            inAppPurchaseController.RefreshProductsAndTransactions();
        }
    }

    /// <summary>
    /// Consumes products that that have been bought but have not been confirmed by the server.
    /// Otherwise the user will not be able to buy the items again.
    /// </summary>
    public void InitializeInAppPurchaseAndConsumeUnconsumedProducts()
    {
        // Same Shop feature gate as ReloadInAppPurchaseProducts, so a locked shop never
        // initializes the store.
        if (_unlocksController.IsFeatureUnlocked(FeatureType.Shop))
        {
            inAppPurchaseController.InitializeStoreWithGameModelProducts();
        }
    }

    /// <summary>
    /// Returns an empty dictionary when the feature is locked. Otherwise it pairs each item that
    /// matches all of these with its product: type "iap", the requested category, IsValid, and a
    /// store product under its platform-adjusted id.
    /// </summary>
    public Dictionary<ShopItem, Alsanor.Services.InAppPurchase.Product> GetInAppPurchases(FeatureType featureType, string categoryType)
    {
        Dictionary<ShopItem, Alsanor.Services.InAppPurchase.Product> items = new Dictionary<ShopItem, Alsanor.Services.InAppPurchase.Product>();

        if (_shopItems == null || !_unlocksController.IsFeatureUnlocked(featureType))
        {
            return items;
        }

        foreach (KeyValuePair<string, ShopItem> pair in _shopItems)
        {
            ShopItem shopItem = pair.Value;
            if (shopItem._Type == "iap" && shopItem._Category == categoryType && ValidateShopItem(shopItem) 
                && inAppPurchaseController.HasProductOfId(shopItem.PlatformAdjustedId))
            {
                Alsanor.Services.InAppPurchase.Product product = inAppPurchaseController.ProductWithId(shopItem.PlatformAdjustedId);
                items.Add(shopItem, product);
            }
        }

        return items;
    }

    /// <summary>
    /// Collects every item whose IsValid is true. When checkShownOnWorldMap is true, it also drops
    /// items that IsShownOnWorldMap rejects.
    /// </summary>
    public List<ShopItem> ShopUserOwnedItems(bool checkShownOnWorldMap)
    {
        List<ShopItem> shopItems = new List<ShopItem>();

        foreach (KeyValuePair<string, ShopItem> pair in _shopItems)
        {
            ShopItem shopItem = pair.Value;
            if (ValidateShopItem(shopItem))
            {
                if (checkShownOnWorldMap && !shopItem.IsShownOnWorldMap())
                {
                    continue;
                }

                shopItems.Add(shopItem);
            }
        }

        return shopItems;
    }

    private bool ValidateShopItem(ShopItem shopItem)
    {
        return shopItem.IsValid();
    }

    public void PurchaseShopItem(IShopItemPresenter shopItemPresenter, ITransactionObserver transactionStatusObserver)
    {
        // A new GUID becomes the transaction id. It is sent as the payload uuid and later used as
        // the redeemables key in OnServerConfirmPurchase, so both uses rely on this one value.
        string userId = IdentityPreferences.GetIdentity("userId", null);

        Guid guid = Guid.NewGuid();
        string transactionId = guid.ToString();

        // Build request payload and the request itself
        BuyShopItem.PayloadData payload = new BuyShopItem.PayloadData
        {
            uuid = transactionId,
            shopItemId = shopItemPresenter.Id
        };
        BuyShopItem buyShopItemRequest = new BuyShopItem(userId, payload);
        DebugLog.AddBreadcrumb("[Network Shop] Making Request:" + buyShopItemRequest.Endpoint + ". Payload:" + JsonMapper.ToJson(buyShopItemRequest.Payload).ToString());

        // The success delegate reads the user state from _gameModel.User.ParsedUserSession when it
        // runs. Redeemables are looked up in that state.
        GameFlowManager._NetworkPopupSender.SendWithDiff
        (
            buyShopItemRequest,
            _gameModel,
            delegate()
            {
                // The token is null when the id is not in _ShopItems, and the observer still
                // receives that null.
                var rewardToken = OnServerConfirmPurchase(_gameModel.User.ParsedUserSession.user, shopItemPresenter.Id, transactionId);

                if (transactionStatusObserver != null)
                {
                    transactionStatusObserver.HandleOnTransactionSucceeded(shopItemPresenter, rewardToken);
                }
            },
            5000,// msBeforeSpinner
            null
        );
    }

    /// <summary>
    /// onFail runs at once if the Shop feature is locked or no loaded product's productId equals
    /// the item's platform-adjusted id. Otherwise both callbacks go to the store purchase.
    /// </summary>
    public void PurchaseInAppShopItem(ShopItem shopItem, string source, Action onSuccess, Action onFail)
    {
        if (_unlocksController.IsFeatureUnlocked(FeatureType.Shop))
        {
            Alsanor.Services.InAppPurchase.Product product = inAppPurchaseController.Products.FirstOrDefault(productt => productt.productId == shopItem.PlatformAdjustedId);

            if (product != null)
            {
                inAppPurchaseController.PurchaseProduct(product, source, onSuccess, onFail);
            }
            else
            {
                onFail();
            }
        }
        else
        {
            onFail();
        }
    }

    /// <summary>
    /// An unknown shop item id returns null and skips the detail reload and _onShopItemBought. For
    /// a known id, a new token is always returned, but rewards are loaded and redeemed only when
    /// redeemables has the transaction id.
    /// </summary>
    private RewardToken OnServerConfirmPurchase(ParsedUserState purchaseData, string shopItemId, string transactionId)
    {
        if (!_ShopItems.ContainsKey(shopItemId))
        {
			return null;
		}

        ShopItem shopItem = _ShopItems[shopItemId];

        RewardToken token = new RewardToken();

        // Redeemables are keyed by transaction id, so a mismatched id leaves the token without
        // loaded rewards and without redemption.
        if (purchaseData.redeemables.ContainsKey(transactionId))
        {
            token.LoadTokenFromConfig(string.Empty, purchaseData.redeemables[transactionId], _rewardActionPresenter);
            token.RedeemRewards();

            // a modest hack: do not reload for diamonds so that the modals aren't closed
            if(shopItem._Type != "iap")
            {
                CommandsFactory.ReloadSafeControllersCommand().Execute();
                _gameModel.User.NotifyModelReloaded();
                CommandsFactory.ReloadWorldmapCommand().Execute();

                // Each reward of type Regiment is passed by its Id to the regiments controller,
                // after the reloads above.
                foreach (Reward reward in token.Rewards)
                {
                    if (reward.RewardType == RewardType.Regiment)
                    {
                        GameFlowManager._RegimentsController.HandleOnPurchasedRegiment(reward.Id);
                    }
                }
            }
        }
		
        // Runs whether or not a redeemable matched, so item details follow the server's transient
        // state after every confirmed purchase of a known item.
        LoadShopDetailsFromState(purchaseData.transientState.shopItemDetails);

        if (_onShopItemBought != null)
        {
            _onShopItemBought(shopItem, token);
        }

		return token;
    }

    /// <summary>
    /// An unknown id gives false; a known id gives the item's IsValid result.
    /// </summary>
    public bool HasUnlockedShopItem(string id)
    {
        if (_shopItems.ContainsKey(id))
        {
            ShopItem item = _shopItems[id];
            return item.IsValid();
        }

        return false;
    }

    /// <summary>
    /// Get the shop item that matches the given platform adjusted ID or null if the ID is not found.
    /// </summary>
    public ShopItem GetShopItemOrNull(string platformAdjustedShopItemId)
    {
        // Resolves against the platform-adjusted map, so a store product id returns the first
        // loaded item with that adjusted id.
        if(_platformAdjustedShopItemMap.ContainsKey(platformAdjustedShopItemId))
        {
            return _platformAdjustedShopItemMap[platformAdjustedShopItemId];
        }
        return null;
    }

    public void HandleIapProductsLoadedEvent()
    {
        if(_OnInAppPurchaseProductsLoaded != null)
        {
            _OnInAppPurchaseProductsLoaded();
        }
    }

    /// <summary>
    /// Receives store events for in-app purchases. The transaction-start and sent-to-backend events
    /// show a single waiting popup. The backend-confirmed event stores the user state and
    /// transaction id. The succeeded, failed and deferred events hide the popup and run the current
    /// purchase callbacks.
    /// </summary>
    private class InAppPurchaseTransactionHandler : IInAppPurchaseTransactionObserver
    {
        private ShopController shopController;
        private RewardToken rewardToken;
        private IPopupFactory popupFactory;
        private IViewPresenter viewPresenter;
        
        /// <summary>
        /// Holds the last values given to HandleBackendConfirmedPurchaseEvent until the next
        /// confirmation replaces them. The success handler reads them.
        /// </summary>
        private ParsedUserState parsedUserState;
        private string transactionId;

        /// <summary>
        /// Null when no waiting popup is open; the show and hide helpers keep at most one open.
        /// </summary>
        private IPopup waitingForResponsePopup;

        public InAppPurchaseTransactionHandler(ShopController shopController)
        {
            this.shopController = shopController;
        }

        public void Init(IPopupFactory popupFactory, IViewPresenter viewPresenter)
        {
            this.popupFactory = popupFactory;
            this.viewPresenter = viewPresenter;
        }
        
        public void HandleTransactionStartedEvent(string productId)
        {
            ShowWaitingForResponsePopup();
        }

        public void HandleInitializingSucceededEvent()
        {
            shopController.HandleIapProductsLoadedEvent();
        }

        /// <summary>
        /// Reports a failed initialization the same way as a successful one, so
        /// _OnInAppPurchaseProductsLoaded fires in both cases.
        /// </summary>
        public void HandleInitializingFailedEvent(InitializationFailureReason reason)
        {
            shopController.HandleIapProductsLoadedEvent();
        }
        
        private Action _onSucces;
        /// <summary>
        /// Stores the callbacks for the current purchase. They stay set until replaced, so any
        /// later outcome event without new actions reuses them.
        /// </summary>
        public void SetCurrentPurchaseActions(Action onSuccess, Action onFail)
        {
            _onSucces = onSuccess;
            _onFail = onFail;
        }

        Action _onFail;
        /// <summary>
        /// If the store product id has no matching shop item, the error is reported and onFail runs
        /// before any reward handling.
        /// </summary>
        public void HandleTransactionSucceededEvent(string platformAdjustedProductId)
        {
            ShopItem shopItem = shopController.GetShopItemOrNull(platformAdjustedProductId);

            if(shopItem == null)
            {
                ReportTransactionSucceededShopItemNull(platformAdjustedProductId);
                if(_onFail != null)
                {
                    _onFail();
                }
                return;
            }

            // Uses the user state and transaction id stored by the most recent
            // HandleBackendConfirmedPurchaseEvent.
            rewardToken = shopController.OnServerConfirmPurchase(parsedUserState, shopItem._Id, transactionId);

            DebugLog.Info("Transaction succeeded {0} {1}", shopItem._Id, rewardToken);

            HideWaitingForResponsePopup();

            // Only the first reward decides the outcome: Resource shows the success popup and runs
            // onSuccess, Subscription runs onSuccess only, and any other type logs an error and
            // runs onFail. Example: rewards [Subscription, Resource] run onSuccess with no popup.
            if (rewardToken != null && rewardToken.Rewards != null && rewardToken.Rewards.Count() > 0)
            {
                Reward reward = rewardToken.Rewards.FirstOrDefault();
                if (reward.RewardType == RewardType.Resource)
                {
                    HeroUI.Rewards.RewardResourcePresenter resourceRewardPresenter = new HeroUI.Rewards.RewardResourcePresenter(reward.SupplyType, reward.Amount);
                    // The resource-granted trigger is raised before the success popup opens.
                    viewPresenter.TriggerResourceGranted(resourceRewardPresenter.Type, null);
                    popupFactory.ShowPaymentSuccessfulPopup(resourceRewardPresenter, () =>
                    {
                        DebugLog.Debug("TODO: Animate the diamonds");
                    });
                    if (_onSucces != null)
                    {
                        _onSucces();
                    }
                }
                else if (reward.RewardType == RewardType.Subscription)
                {
                    if (_onSucces != null)
                    {
                        _onSucces();
                    }
                }
                else
                {
                    DebugLog.Error("Got a payment reward that is not a resource. This is not yet implemented. Not showing popup!");
                    if (_onFail != null)
                    {
                        _onFail();
                    }
                }
            }
            else
            {
                // Report that no rewards could be displayed after IAP
                Dictionary<string, object> userInfo = new Dictionary<string, object>
                {
                {"productId", shopItem._Id}
                };

                // With no rewards, the report records the first of three cases that holds: null
                // token, null list, or empty list. A failure popup then opens and onFail runs.
                if (rewardToken == null)
                {
                    userInfo.Add("reward token is null", true);
                }
                else if (rewardToken.Rewards == null)
                {
                    userInfo.Add("rewards are null", true);
                }
                else if (rewardToken.Rewards.Count() == 0)
                {
                    userInfo.Add("rewards are empty", true);
                }

                Alsanor.Services.ErrorAnalytics.Log.Error("IapNoRewardsException", "No rewards could be displayed", userInfo);
                popupFactory.ShowPaymentFailedPopup(LocalizationManager.GetLocalizedString("Shop_InAppPurchaseValidationFailed_popup_title"),
                                                        LocalizationManager.GetLocalizedString("Shop_InAppPurchaseFailed_UnknownError_text"),
                                                        true, null);
                if (_onFail != null)
                {
                    _onFail();
                }
            }
        }

        /// <summary>
        /// Maps the failure reason to localized title and text keys. _onFail is handed to the
        /// failure popup rather than called here.
        /// </summary>
        public void HandleTransactionFailedEvent(PurchaseFailedEventArgs e)
        {
            string productId = e.purchasedProduct.productId;
            PurchaseFailureReason reason = e.reason;

            DebugLog.Warning("Transaction failed {0} {1}", productId, reason);

            HideWaitingForResponsePopup();

            string msg = string.Empty;
            string title = string.Empty;
            // Reasons share texts in pairs: ExistingPurchasePending with PurchasingUnavailable,
            // PaymentDeclined with ProductUnavailable, and ServerSideValidationFailedTryAgainLater
            // with SignatureInvalid. Any other reason gets the unknown-error text.
            switch (reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                case PurchaseFailureReason.ExistingPurchasePending:
                    msg = "Shop_InAppPurchaseFailed_PaymentUnallowed_text";
                    title = "Shop_InAppPurchaseValidationFailed_popup_title";
                    break;
                case PurchaseFailureReason.UserCancelled:
                    msg = "Shop_InAppPurchaseFailed_TransactionCancelled_text";
                    title = "Shop_PurchaseCancelled_Popup_Title";
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                case PurchaseFailureReason.PaymentDeclined:
                    msg = "Shop_InAppPurchaseFailed_ProductUnavailable_text";
                    title = "Shop_InAppPurchaseValidationFailed_popup_title";
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                case PurchaseFailureReason.ServerSideValidationFailedTryAgainLater:
                    msg = "Shop_InAppPurchaseFailed_ValidationError_text";
                    title = "Shop_InAppPurchaseValidationFailed_popup_title";
                    break;
                default:
                    msg = "Shop_InAppPurchaseFailed_UnknownError_text";
                    title = "Shop_InAppPurchaseValidationFailed_popup_title";
                    break;
            }

            popupFactory.ShowPaymentFailedPopup(LocalizationManager.GetLocalizedString(title), 
                                                LocalizationManager.GetLocalizedString(msg),
                                                false, _onFail);
        }

        /// <summary>
        /// A deferred purchase counts as success for the callbacks: the popup is hidden and
        /// onSuccess runs, with no rewards granted here.
        /// </summary>
        public void HandleTransactionDeferredEvent(string productId)
        {
            DebugLog.Info("Transaction deferred {0}", productId);
            HideWaitingForResponsePopup();
            if (_onSucces != null)
            {
                _onSucces();
            }
        }
        
        /// <summary>
        /// Only stores the values; rewards are handled when HandleTransactionSucceededEvent
        /// arrives.
        /// </summary>
        public void HandleBackendConfirmedPurchaseEvent(ParsedUserState parsedUserState, string transactionId)
        {
            this.parsedUserState = parsedUserState;
            this.transactionId = transactionId;
        }

        public void HandleSentToBackendForValidationEvent()
        {
            ShowWaitingForResponsePopup();
        }

        /// <summary>
        /// The null check keeps repeated start and validation events from stacking several waiting
        /// popups.
        /// </summary>
        private void ShowWaitingForResponsePopup()
        {
            if (waitingForResponsePopup == null)
            {
                waitingForResponsePopup = popupFactory.ShowPaymentWaitingForResponsePopup();
            }
        }

        private void HideWaitingForResponsePopup()
        {
            if (waitingForResponsePopup != null)
            {
                waitingForResponsePopup.Close();
                // Clearing the reference lets the next transaction open a fresh waiting popup.
                waitingForResponsePopup = null;
            }
        }

        private void ReportTransactionSucceededShopItemNull(string platformAdjustedProductId)
        {
            string errorTitle = "TransactionSucceededShopItemNull";
            string errorMessage = "The transaction succeeded, but no shop item of the given ID was found";

            Dictionary<string, object> userInfo = new Dictionary<string, object>
            {
                {"productId", platformAdjustedProductId}
            };

            // The platform-adjusted product id goes into the error report so the unmatched store
            // product can be identified.
            Alsanor.Services.ErrorAnalytics.Log.Error(errorTitle, errorMessage, userInfo);
        }
    }
}
